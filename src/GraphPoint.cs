/*
 * One sample: its time in DateTime ticks, its value, and isFirst, which marks the start of an
 * unconnected run.
 */
namespace PelviVio
{
  /// <summary> Точка для графика </summary>
  public struct GraphPoint {
    public long timeTicks;
    public float value;
    public bool isFirst;
    public GraphPoint(long ticks, float value, bool isFirst) {
      this.timeTicks = ticks;
      this.value = value;
      this.isFirst = isFirst;
    }
  }
}
