/*
 * Raw command text for handlers, who put the reply text in Response.
 */
using System;

namespace JalvaRex.Interface.DataTypes
{
  public class StringCommandEventArgs : EventArgs
  {
    public string Command { get; set; }

    public string Response { get; set; }
  }
}
