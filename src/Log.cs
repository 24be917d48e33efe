/*
 * Throttles periodic log writes by comparing the time since this instance's last SetWriteTime
 * against a shared interval in seconds. The interval accepts only positive values.
 */
namespace PelviVio
{
  using System;

  public class Log {
    private static int _intervalSec = 10;
    public static bool Enable = false;

    public static int IntervalSec {
      get {return _intervalSec;}
      set { if (value > 0) {_intervalSec = value;} }
    }
    private long _lastWriteTicks;
    public void SetWriteTime() { this._lastWriteTicks = DateTime.Now.Ticks; }
    public bool IsTimeToWrite() {
      // Ticks divided by 10^7 give whole seconds, so 19.9 s counts as 19. A fresh instance has a
      // last write of 0, so its first check returns true.
      if ((DateTime.Now.Ticks - this._lastWriteTicks) / 10000000 >= _intervalSec) {   //добавлено деление на 10^7
        return true;
      }
      return false;
    }
  }
}
