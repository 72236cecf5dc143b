// Stand-in for the maker's scanning engine: not the real one. One property of a device: its value,
// whether it can be set, and the values it allows (Hardcoded) with their display texts (Localized),
// or no list.
using System.Collections.Generic;
using System.Linq;

namespace GS.Logic.TaskWrapper.Engine
{
  internal sealed class DeviceProperty
  {
    public DeviceProperty(object value, bool writable)
    {
      Value = value;
      Writable = writable;
    }

    public DeviceProperty(object value, bool writable, IEnumerable<object> hardcoded, IEnumerable<string> localized) : this(value, writable)
    {
      Hardcoded = hardcoded.ToList();
      Localized = localized.ToList();
    }

    public object Value { get; set; }

    public bool Writable { get; }

    public List<object> Hardcoded { get; }

    public List<string> Localized { get; }
  }
}
