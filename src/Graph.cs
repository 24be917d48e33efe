/*
 * Holds the points of one VAR_ID and index in arrival order, capped at MAX_POINTS by dropping the
 * oldest point whenever the cap is reached. Readers and writers synchronize on the public
 * pointsLocker. Add, RemoveOldPoints, GetMin and GetMax take the lock themselves, but
 * GetPointsCount and GetPoint do not, so a caller walking points by index must hold pointsLocker
 * around the whole loop, as GraphArea.Draw does.
 */
namespace PelviVio
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using static DEV_VARS;

  /// <summary> Контейнер для точек одной переменной устройства </summary>
  public class Graph {
    private static readonly int MAX_POINTS = 21600;
    private VAR_ID _var;
    private int _index;
    private List<GraphPoint> points = new List<GraphPoint>();
    public object pointsLocker = new object();

    public Graph(VAR_ID var, int index) {
      this._var = var;
      this._index = index;
    }

    public VAR_ID Var { get { return this._var; } }
    public int Index { get { return this._index; } }

    public float GetMin() {
      // On an empty list GetMin returns float.MaxValue and GetMax returns float.MinValue, which
      // GraphArea's range fitting then absorbs.
      float result = float.MaxValue;
      lock (this.pointsLocker) {
        foreach (GraphPoint point in this.points) {
          if (result > point.value) { result = point.value; }
        }
      }
      return result;
    }

    public float GetMax() {
      float result = float.MinValue;
      lock (this.pointsLocker) {
        foreach (GraphPoint point in this.points) {
          if (result < point.value) { result = point.value; }
        }
      }
      return result;
    }

    public int GetPointsCount() { return this.points.Count; }
    public GraphPoint GetPoint(int ind) {
      // An index above the last one is clamped to the last point. On an empty list the clamp gives
      // -1, and the indexer throws.
      if (ind >= this.points.Count) { ind = this.points.Count - 1; }
      return this.points[ind];
    }
    public void Add(long xTicks, float y, bool isFirstPoint) {
      lock (this.pointsLocker) {
        if (this.points.Count >= MAX_POINTS) { this.points.RemoveAt(0); }
        this.points.Add(new GraphPoint(xTicks, y, isFirstPoint));
      }
    }
    /// <summary> Удаляет самые первые элементы, если их tick меньше чем переданный параметр </summary>
    public void RemoveOldPoints(long zeroTimeTicks) {
      lock (this.pointsLocker) {
        // Relies on points being appended in time order: it stops at the first point that is not
        // older than zeroTimeTicks.
        while (this.points.Count > 0) {
          if (this.points[0].timeTicks < zeroTimeTicks) { this.points.RemoveAt(0); }
          else { break; }
        }
      }
    }
  }
}
