/*
 * Carries a decoded command to handlers, which set Response as the reply.
 */
using System;

namespace JalvaRex.Interface.DataTypes
{
  public class CommandEventArgs : EventArgs
  {
    public Command Command { get; set; }

    public Response Response { get; set; }
  }
}
