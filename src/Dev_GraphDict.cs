/*
 * Three nested dictionaries map a device index, then a VAR_ID, then a sensor index to a graph
 * Color. The outer Add creates any missing inner level before assigning, so every later lookup
 * finds the full path. GetColor, at either level, checks with IsContains first; on a miss it logs
 * an error through Dbg and returns Color.Red instead of throwing. Kill removes only the innermost
 * entry and leaves emptied inner dictionaries in place.
 */
namespace PelviVio
{
  using System.Collections.Generic;
  using System.Drawing;
  using static DEV_VARS;

  public class DictGraphColorSensInd : Dictionary<int, Color> {
    public void Kill(int sensInd) { this.Remove(sensInd); }
    public bool IsContains(int sensInd) { return ContainsKey(sensInd); }
  }
  public class DictGraphColorVar : Dictionary<VAR_ID, DictGraphColorSensInd> {
    public void Kill(VAR_ID var, int sensInd) { this[var].Kill(sensInd); }
    public bool IsContains(VAR_ID var, int sensInd) {
      return ContainsKey(var) && this[var].IsContains(sensInd);
    }
    public Color GetColor(VAR_ID var, int sensInd) {
      if (IsContains(var, sensInd)) {
        return this[var][sensInd];
      }
      Dbg.Print(Dbg.LVL.ERR, $"{nameof(DictGraphColorVar)}: {nameof(GetColor)}() no graph color for var = {var} sensInd = {sensInd}");
      return Color.Red;
    }
  }
  public class DictGraphColorDev : Dictionary<int, DictGraphColorVar> {
    public void Add(int devInd, VAR_ID var, int sensInd, Color color) {
      if (!this.ContainsKey(devInd)) { base.Add(devInd, new DictGraphColorVar()); }
      if (!this[devInd].ContainsKey(var)) { this[devInd].Add(var, new DictGraphColorSensInd()); }
      // The indexer assignment overwrites an existing colour for the same device, var and sensor,
      // where Dictionary.Add would throw on the duplicate key.
      this[devInd][var][sensInd] = color;
    }

    /// <summary>
    /// The device and var keys must already exist, because the indexers on both levels throw
    /// KeyNotFoundException for a missing key.
    /// </summary>
    public void Kill(int devInd, VAR_ID var, int sensInd) { this[devInd].Kill(var, sensInd); }
    public bool IsContains(int devInd, VAR_ID var, int sensInd) {
      return ContainsKey(devInd) && this[devInd].IsContains(var, sensInd);
    }
    public Color GetColor(int devInd, VAR_ID var, int sensInd) {
      if (IsContains(devInd, var, sensInd)) {
        return this[devInd][var][sensInd];
      }
      Dbg.Print(Dbg.LVL.ERR, $"{nameof(DictGraphColorDev)}: {nameof(GetColor)}() no graph color for devInd = {devInd} var = {var} sensInd = {sensInd}");
      return Color.Red;
    }
  }
}
