/*
 * Collects hardware-object additions, removals and value changes between calls to Reset, so they
 * can be handed over as one batch. AddAdded and AddRemoved both go through ExclusiveAdd, which
 * lets an addition and a removal of the same object cancel out and drops that object's recorded
 * changes. AddChanged records changes only for objects in neither list. Every mutation and Reset
 * take the same lock, and Reset returns copies of the three collections before clearing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.HostCoreServer.HWSystem.Extension;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
  /// <summary>
  /// Holds one Reset snapshot and stores the collections it is given as they are, without copying
  /// them.
  /// </summary>
  public class AkkumulatorResult
  {
    private readonly IEnumerable<IHardwareObject> removed;
    private readonly IEnumerable<IHardwareObject> added;
    private readonly IDictionary<IHardwareObject, IDictionary<IValue, object>> changed;

    public AkkumulatorResult(IEnumerable<IHardwareObject> added, IEnumerable<IHardwareObject> removed, IDictionary<IHardwareObject, IDictionary<IValue, object>> changed)
    {
      this.removed = removed;
      this.added = added;
      this.changed = changed;
    }

    public IEnumerable<IHardwareObject> Removed
    {
      get { return removed; }
    }

    public IEnumerable<IHardwareObject> Added
    {
      get { return added; }
    }

    public IDictionary<IHardwareObject, IDictionary<IValue, object>> Changed
    {
      get { return changed; }
    }
  }

  public class Akkumulator
  {
    private readonly List<IHardwareObject> added = new List<IHardwareObject>();
    private readonly List<IHardwareObject> removed = new List<IHardwareObject>();
    /// <summary>
    /// Flat map from each (hardware object, value) pair to the value first recorded for it since
    /// the last Reset; the Changed property regroups it by object.
    /// </summary>
    private readonly Dictionary<Key, object> changed = new Dictionary<Key, object>();
    private readonly object sync = new object();

    private IEnumerable<IHardwareObject> Removed
    {
      get { return removed; }
    }

    private IEnumerable<IHardwareObject> Added
    {
      get { return added; }
    }

    private IDictionary<IHardwareObject, IDictionary<IValue, object>> Changed
    {
      get
      {
        // Groups the flat entries by hardware object and builds one inner dictionary per object,
        // so entries (A,x) and (A,y) become A -> {x, y}; this reads the shared map, and its only
        // caller, Reset, holds the lock.
        return changed
          .GroupBy(hardwareObject => hardwareObject.Key.HardwareObject)
          .Select(key => new
          {
            key,
            dict = key.ToDictionary(value => value.Key.Value, value => value.Value)
          })
          .ToDictionary(x => x.key.Key, x => (IDictionary<IValue, object>)x.dict);
      }
    }

    public void AddAdded(IHardwareObject obj)
    {
      ExclusiveAdd(obj, added, removed);
    }

    /// <summary>
    /// Puts obj into addTo unless it is pending in removeFrom, where the two cancel: AddAdded(A)
    /// then AddRemoved(A) leaves A in neither list. A duplicate add leaves the list unchanged.
    /// </summary>
    private void ExclusiveAdd(IHardwareObject obj, List<IHardwareObject> addTo, List<IHardwareObject> removeFrom)
    {
      lock (sync)
      {
        if (removeFrom.Contains(obj))
        {
          removeFrom.Remove(obj);
        }
        else if (!addTo.Contains(obj))
        {
          addTo.Add(obj);
        }
        // Recorded changes for obj are dropped in every branch, including the cancelling one. The
        // keys are copied with ToList first, because removing entries while enumerating Keys would
        // throw.
        changed.Keys
          .Where(x => obj.Equals(x.HardwareObject))
          .ToList()
          .ForEach(x => changed.Remove(x));
      }
    }

    public void AddRemoved(IHardwareObject obj)
    {
      ExclusiveAdd(obj, removed, added);
    }

    public AkkumulatorResult Reset()
    {
      AkkumulatorResult result;
      lock (sync)
      {
        // The copies are made while the lock is held, so clearing the fields below does not empty
        // the returned result.
        result = new AkkumulatorResult(
          new List<IHardwareObject>(Added),
          new List<IHardwareObject>(Removed),
          new Dictionary<IHardwareObject, IDictionary<IValue, object>>(Changed));
        added.Clear();
        removed.Clear();
        changed.Clear();
      }
      return result;
    }

    public void AddChanged(IHardwareObject hardwareObject, IDictionary<IValue, object> changedValues)
    {
      lock (sync)
      {
        // Changes for an object pending in either list are not recorded, and ExclusiveAdd clears
        // earlier ones when the object enters a list.
        if (added.Contains(hardwareObject) || removed.Contains(hardwareObject))
        {
          return;
        }
        foreach (var item in changedValues)
        {
          var key = new Key(hardwareObject, item.Key);
          object oldValue;
          // Only the first value recorded for a pair since Reset is kept: reporting x=1 and then
          // x=2 for A leaves 1 stored.
          if (!changed.TryGetValue(key, out oldValue))
          {
            oldValue = item.Value;
          }
          changed[key] = oldValue;
        }
      }
    }

    internal void AddAdded(IEnumerable<IHardwareObject> hardwareObjects)
    {
      // A null batch is ignored. Each item takes the lock on its own, so another thread can see
      // part of a batch.
      if (hardwareObjects == null)
      {
        return;
      }
      hardwareObjects.Each(AddAdded);
    }

    public void AddRemoved(IEnumerable<IHardwareObject> hardwareObjects)
    {
      if (hardwareObjects == null)
      {
        return;
      }
      hardwareObjects.Each(AddRemoved);
    }

    public void AddChanged(IDictionary<IHardwareObject, IDictionary<IValue, object>> hardwareObjects)
    {
      if (hardwareObjects == null)
      {
        return;
      }
      hardwareObjects.Each(x => AddChanged(x.Key, x.Value));
    }

    /// <summary>
    /// Composite key of a hardware object and a value, equal when both parts are equal; either part
    /// may be null.
    /// </summary>
    private class Key : IEquatable<Key>
    {
      private readonly IHardwareObject hardwareObject;
      private readonly IValue value;

      public IValue Value
      {
        get { return value; }
      }

      public Key(IHardwareObject hardwareObject, IValue value)
      {
        this.hardwareObject = hardwareObject;
        this.value = value;
      }

      public IHardwareObject HardwareObject
      {
        get { return hardwareObject; }
      }

      public bool Equals(Key other)
      {
        if (ReferenceEquals(null, other))
        {
          return false;
        }
        if (ReferenceEquals(this, other))
        {
          return true;
        }
        return Equals(other.hardwareObject, hardwareObject) && Equals(other.value, value);
      }

      public override bool Equals(object obj)
      {
        if (ReferenceEquals(null, obj))
        {
          return false;
        }
        if (ReferenceEquals(this, obj))
        {
          return true;
        }
        // The exact type check means an instance of any subclass never compares equal.
        if (obj.GetType() != typeof(Key))
        {
          return false;
        }
        return Equals((Key)obj);
      }

      public override int GetHashCode()
      {
        unchecked
        {
          // Combines both hash codes with the multiplier 397, counting a null part as 0; unchecked
          // lets the product wrap instead of throwing.
          return ((hardwareObject != null ? hardwareObject.GetHashCode() : 0) * 397) ^ (value != null ? value.GetHashCode() : 0);
        }
      }
    }
  }
}
