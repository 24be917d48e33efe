/*
 * Renders the registered Graph series into a Bitmap with a time axis and a value axis. Each Draw
 * picks a time window from TIME_SCALE by the time elapsed since zeroTimeTicks and slides
 * zeroTimeTicks forward once that window is exceeded. It then prunes older points, fits the value
 * range to every series, draws the line segments, and finally draws the grid and labels on top.
 * SetSize must be given a positive size before Draw returns more than a 1x1 bitmap. The graphView
 * list serves as its own lock, so AddGraph and RemoveGraph cannot change it during a Draw.
 */
namespace PelviVio
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;

  /// <summary> Инкапсулирует параметры и методы для отрисовки графиков </summary>
  public class GraphArea {
    /// <summary>
    /// Window lengths in seconds, from 30 s up to 2 h. UpdateTimeScale picks the first one longer
    /// than the elapsed time.
    /// </summary>
    private static readonly int[] TIME_SCALE = new int[] { 30, 60, 2 * 60, 5 * 60, 10 * 60, 20 * 60, 30 * 60, 40 * 60, 50 * 60,
                                                           60 * 60, 70 * 60, 80 * 60, 90 * 60, 100 * 60, 110 * 60, 120 * 60};
    /// <summary>
    /// DateTime ticks are 100 ns long, giving 10,000 per millisecond and 10^7 per second.
    /// </summary>
    public const int TICKS_PER_MS = 10000;
    public const long TICKS_PER_S = TICKS_PER_MS * 1000;
    private static Color colorMesh = Color.DarkGray;
    private static Color colorText = Color.Black;



    /// <summary> Расстояние сверху/снизу/слева/справа до области построения </summary>
    private const int DX = 40;
    /// <summary>
    /// DX serves as the left and right margin and, through areaHeight, the bottom one. With a full
    /// height of 400 the plot spans y 20..380, which leaves 20 px below for the time labels.
    /// </summary>
    private const int DY = 20;       //больше нуля для корректного отображения последнего значения
    private int fullWidth;
    private int fullHeight;
    private int areaWidth;
    private int areaHeight;

    private float minValue;
    private float maxValue;
    /// <summary> Стартовый теймтикс для поиска смещения относительно оси Х </summary>
    private long zeroTimeTicks;
    /// <summary> Количество секунд в масштабе - не фиксировано </summary>
    private int maxTimeSec;

    private Pen penMesh = new Pen(colorMesh);
    private SolidBrush brashText = new SolidBrush(colorText);
    private Font fontText = new Font("Calibri", 10, System.Drawing.FontStyle.Regular);

    private List<GraphView> graphView = new List<GraphView>();

    public GraphArea() { this.Clear(); }

    /// <summary> Reset all params </summary>
    public void Clear() {
      // Restarts the time axis at the current moment; the registered graphs stay.
      this.zeroTimeTicks = DateTime.Now.Ticks;
    }

    public void AddGraph(Graph graph, Color color) {
      lock (this.graphView) { this.graphView.Add(new GraphView(graph, color)); }
    }

    public void RemoveGraph(Graph graph) {
      // Matches by Graph reference and removes only the first view holding that instance.
      lock (this.graphView) { this.graphView.Remove(this.graphView.Find(x => x.graph == graph)); }
    }

    private void UpdateMinMax() {
      float min = float.MaxValue;
      float max = float.MinValue;

      lock (this.graphView) {
        foreach (GraphView view in this.graphView) {
          float buf = view.graph.GetMin();
          if (buf < min) { min = buf; }
          buf = view.graph.GetMax();
          if (buf > max) { max = buf; }
        }
      }

      // A spread of 1 or more is rounded outward to whole numbers, so 3.2..7.8 becomes 3..8.
      if (Math.Abs(max - min) >= 1) {
        max = (float)Math.Ceiling(max);
        min = (float)Math.Floor(min);
      }
      else {
        // A smaller spread is padded by 0.1 and rounded outward to tenths: 5.02..5.04 becomes
        // 4.9..5.2, and a flat 5..5 becomes 4.9..5.1, so the range is never zero. With no points
        // at all, min stays above max, and DrawMesh then skips the value labels.
        max += 0.1f;
        min -= 0.1f;
        max = (float)Math.Ceiling(max * 10) / 10;       //round up to 1 float
        min = (float)Math.Floor(min * 10) / 10;
      }
      this.minValue = min;
      this.maxValue = max;
    }

    public void SetSize(int widht, int height) {
      this.fullWidth = widht;
      this.fullHeight = height;
      this.UpdateAreaSize();
    }

    private void UpdateAreaSize() {
      this.areaWidth = this.fullWidth - 2 * DX;
      this.areaHeight = this.fullHeight - DX;
    }

    /// <summary> Строит и возвращает график </summary>
    public Bitmap Draw() {
      // The time scale has to be updated before the zero time, because UpdateZeroTime uses
      // maxTimeSec. Both run before the size check, so the axis advances even when nothing is
      // drawn.
      this.UpdateTimeScale();
      this.UpdateZeroTime();

      if (this.fullWidth <= 0 || this.fullHeight <= 0) { return new Bitmap(1, 1); }
      Bitmap result = new Bitmap(this.fullWidth, this.fullHeight);
      Graphics allMesh = Graphics.FromImage(result);
      this.UpdateMinMax();

      lock (this.graphView) {
        foreach (GraphView view in this.graphView) {
          // Pruning happens before drawing, so no point left of the time axis start is plotted.
          view.graph.RemoveOldPoints(this.zeroTimeTicks);
          Pen pen = new Pen(view.color, 3);
          // Holds the graph's lock across the indexed loop so that a concurrent Add cannot shift
          // points between GetPoint calls. RemoveOldPoints has already released it, and Monitor
          // locks are reentrant anyway.
          lock (view.graph.pointsLocker) {
            for (int i = 0; i < view.graph.GetPointsCount() - 1; i++) {
              GraphPoint previos = view.graph.GetPoint(i);
              GraphPoint next = view.graph.GetPoint(i + 1);
              // A point flagged isFirst starts a new run: no line is drawn into it, so separate
              // runs stay unconnected.
              if (!next.isFirst) { allMesh.DrawLine(pen, ConvertPoint(previos), ConvertPoint(next)); }
            }
          }
          pen.Dispose();
        }
      }
      // The grid is drawn after the series, so grid lines and labels appear over the curves.
      this.DrawMesh(ref allMesh, this.fullWidth, this.fullHeight);
      allMesh.Dispose();
      return result;
    }

    private Point ConvertPoint(GraphPoint point) {
      Point result = new Point();
      double distX = this.GetAreaEndX() - this.GetAreaStartX();
      double maxTicks = this.maxTimeSec * TICKS_PER_S;
      double oneOp = point.timeTicks - this.zeroTimeTicks;
      if (oneOp == 0) oneOp = 1;

      // Linear in ticks since zeroTimeTicks across the window. For a 60 s window and a 520 px
      // area, a point 30 s in lands at 40 + 520/(60·10^7)·(30·10^7) = 300.
      result.X = (int)(this.GetAreaStartX() + distX / maxTicks * oneOp);

      double distY = this.GetAreaEndY() - this.GetAreaStartY();
      double distValue = this.maxValue - this.minValue;
      double opV = this.maxValue - point.value;

      // The Y axis is inverted: maxValue maps to the top edge DY and minValue to the bottom edge
      // DY + areaHeight.
      result.Y = (int)(this.GetAreaStartY() + distY / distValue * opV);

      return result;
    }
    private int GetAreaStartX() { return DX; }
    private int GetAreaEndX() { return DX + this.areaWidth; }
    private int GetAreaStartY() { return DY; }
    private int GetAreaEndY() { return DY + this.areaHeight; }

    /// <summary>
    /// Formats seconds as m:ss once at least a minute: 150 gives "2:30", 65 gives "1:05", 45 gives
    /// "45". Fractional seconds keep float formatting, e.g. "7.5".
    /// </summary>
    private static string ConvertTime(float seconds) {
      int min = 0;

      while (seconds >= 60) {
        min++;
        seconds -= 60;
      }
      string result = "";
      if (min > 0) {
        result = min.ToString() + ":";
        if (seconds < 10) { result += "0"; }
        result += seconds.ToString();
      }
      else { result = seconds.ToString(); }
      return result;
    }

    /// <summary> Из последнего времени, которое нужно отобразить на графике, получает новый рабочий масштаб </summary>
    private void UpdateTimeScale() {
      // Counts whole elapsed seconds. At 75 s the first larger scale is 120, so the axis spans 2
      // minutes.
      int sec = (int)((DateTime.Now.Ticks - this.zeroTimeTicks) / TICKS_PER_S);
      for (int i = 0; i < TIME_SCALE.Length; i++) {
        if (sec < TIME_SCALE[i]) {
          this.maxTimeSec = TIME_SCALE[i];
          return;
        }
      }
      this.maxTimeSec = TIME_SCALE[TIME_SCALE.Length - 1];
    }

    /// <summary> Если прошло больше времени, которое укладывается в max масштаб, заменно изменяет zeroTimeTicks </summary>
    private void UpdateZeroTime() {
      // A non-positive zero time is reset to now.
      if (this.zeroTimeTicks > 0) {
        if (DateTime.Now.Ticks - this.zeroTimeTicks > this.maxTimeSec * TICKS_PER_S) {
          // Since UpdateTimeScale picks a window longer than the elapsed time, this branch
          // normally runs only after the 7200 s window is exceeded. The zero time then moves to
          // now minus 6480 s, which puts the newest data at 90% of the width.
          this.zeroTimeTicks = DateTime.Now.Ticks - (long)(this.maxTimeSec * TICKS_PER_S * 0.9);
        }
      }
      else { this.zeroTimeTicks = DateTime.Now.Ticks; }
    }

    /// <summary> Рисует сетку на графике </summary>
    private void DrawMesh(ref Graphics graph, int widht, int height) {
      int divTime, divValue;

      // Grid density follows the area size: a 360 px high area gets 10 value divisions, and a 520
      // px wide area gets 10 time divisions.
      if (this.areaHeight < 100) { divValue = 2; }
      else if (this.areaHeight < 150) { divValue = 4; }
      else if (this.areaHeight < 200) { divValue = 6; }
      else if (this.areaHeight < 300) { divValue = 8; }
      else if (this.areaHeight < 400) { divValue = 10; }
      else { divValue = 12; }

      if (this.areaWidth < 300) { divTime = 2; }
      else if (this.areaWidth < 500) { divTime = 5; }
      else { divTime = 10; }

      //vertical lines
      Point start, end;
      for (int i = 0; i <= divTime; i++) {
        start = new Point(DX + (int)((float)i / divTime * this.areaWidth), DY + this.areaHeight);
        end = new Point(DX + (int)((float)i / divTime * this.areaWidth), DY);
        graph.DrawLine(this.penMesh, start, end);

        // The time label starts 10 px left of its line, below the plot area.
        start.X -= 10;

        float timeBufBack = (float)i * this.maxTimeSec / divTime;

        graph.DrawString(ConvertTime(timeBufBack), this.fontText, this.brashText, start);
      }

      //horizontal lines
      for (int i = 0; i <= divValue; i++) {
        start = new Point(DX, DY + this.areaHeight - (int)((float)i / divValue * this.areaHeight));
        end = new Point(DX + this.areaWidth, DY + this.areaHeight - (int)((float)i / divValue * this.areaHeight));
        graph.DrawLine(this.penMesh, start, end);
        start.Y -= 10;
        start.X = 0;
        if (this.maxValue > this.minValue) {
          float strVal = i * (this.maxValue - this.minValue) / divValue + this.minValue;
          strVal = (float)Math.Round(strVal * 100) / 100;             //round strVal to 2 float
          graph.DrawString(strVal.ToString(), this.fontText, this.brashText, start);

          end.Y -= 10;
          graph.DrawString(strVal.ToString(), this.fontText, this.brashText, end);
        }
      }
    }

    /// <summary>
    /// Pairs a series with the colour its lines are drawn in. It is copied by value in the list.
    /// </summary>
    private struct GraphView {
      public Graph graph;
      public Color color;
      public GraphView(Graph graph, Color color) {
        this.graph = graph;
        this.color = color;
      }
    }
  }
}
