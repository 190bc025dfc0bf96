/*
 * Wraps lines of text to the client width, cuts the wrapped rows into pages that fit the client
 * height, and draws the current page through a cached bitmap, with colour highlighting, forward
 * and reverse text search, and mapping of screen points to text positions. SetContents builds a
 * LineInfo per string and calls RecalculatePages, which hands a thread running
 * RecalculatePagesThread to a FormProgress dialog shown modally; that pass calls
 * LineInfo.Calculate to get each line's sub-line break positions and sizes, then groups them into
 * PageInfo entries. OnPaint renders the page once with RenderPage into backRendered[1], and
 * InvalidateRender throws that bitmap away so the next paint rebuilds it. Highlight ranges live
 * per LineInfo, sorted by start and split at sub-line starts so each one is drawn inside a single
 * row. Setting Page raises PageChanged, which also invalidates the render.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TextViewer
{
	/// <summary>
	/// 文本列表显示框，支持查找定位
	/// </summary>
	public class TextView : Control
	{
		#region 数据类型定义
		/// <summary>
		/// 矩形区域
		/// </summary>
		public struct LineArea
		{
			/// <summary>
			/// 起点
			/// </summary>
			public LinePoint Begin;
			/// <summary>
			/// 终点
			/// </summary>
			public LinePoint End;
			/// <summary>
			/// 空的矩形区域
			/// </summary>
			public static LineArea Empty = new LineArea(new LinePoint(0, 0), new LinePoint(0, 0));
			/// <summary>
			/// 矩形构造器
			/// </summary>
			/// <param name="b"></param>
			/// <param name="e"></param>
			public LineArea(LinePoint b, LinePoint e)
			{
				Begin = b;
				End = e;
			}

			/// <summary>
			/// 判断区域是否为空
			/// </summary>
			/// <returns>true:空区域；false:非空区域</returns>
			public bool IsEmpty()
			{
				// A range whose Begin equals End covers no position, because End is exclusive.
				return Begin == End;
			}

			/// <summary>
			/// 判断坐标点是否在区域范围之内
			/// </summary>
			/// <param name="lp">坐标点</param>
			/// <returns>true:在里面；false:不在里面</returns>
			public bool InArea(LinePoint lp)
			{
				// The range is half-open: Begin counts as inside, End does not.
				return (Begin <= lp) && (lp < End);
			}
			/// <summary>
			/// Two half-open ranges overlap only when each starts before the other ends, so ranges
			/// that merely touch, such as a..b and b..c, do not intersect.
			/// </summary>
			public bool IsIntersectArea(LineArea other)
			{
				if (End <= other.Begin)
					return false;
				if (other.End <= Begin)
					return false;
				return true;
			}
			/// <summary>
			/// Takes the later Begin and the earlier End of the two ranges, and returns Empty when
			/// they do not overlap.
			/// </summary>
			public LineArea IntersectArea(LineArea other)
			{
				if (false == IsIntersectArea(other))
					return Empty;
				LineArea r = new LineArea();
				if (Begin > other.Begin)
					r.Begin = Begin;
				else
					r.Begin = other.Begin;
				if (End < other.End)
					r.End = End;
				else
					r.End = other.End;
				return r;
			}
			/// <summary>
			/// Takes the earlier Begin and the later End whether or not the ranges overlap, so for
			/// disjoint ranges the result also covers the gap between them.
			/// </summary>
			public LineArea MergeArea(LineArea other)
			{
				LineArea r = new LineArea();
				if (Begin < other.Begin)
					r.Begin = Begin;
				else
					r.Begin = other.Begin;
				if (End < other.End)
					r.End = other.End;
				else
					r.End = End;
				return r;
			}
			/// <summary>
			/// Returns the parts of this range that lie outside other: this range alone when they
			/// are disjoint, null when other covers all of it, two pieces when other lies strictly
			/// inside, and otherwise the one piece left on the uncovered side.
			/// </summary>
			public LineArea [] Subtract(LineArea other)
			{
				if (false == IsIntersectArea(other))
					return new LineArea[] { this };
				if (other.Begin <= Begin && End <= other.End)
					return null;
				if (Begin < other.Begin)
				{
					if (End > other.End)
						return new LineArea[] { new LineArea(Begin, other.Begin), new LineArea(other.End, End) };
					else
						return new LineArea[] { new LineArea(Begin, other.Begin) };
				}
				else if (End > other.End)
				{
					return new LineArea[] { new LineArea(other.End, End) };
				}
				return null;
			}
		}
		
		/// <summary>
		/// Three cached page bitmaps; OnPaint fills only index 1, and InvalidateRender disposes
		/// every non-null entry.
		/// </summary>
		private Bitmap[] backRendered = null;
		/// <summary>
		/// While true, assignments to Page are ignored; RecalculatePages sets it around
		/// PageCountChanged so handlers of that event cannot move the page.
		/// </summary>
		private bool disablePageSet = false;

		private int page = 0;
		/// <summary>
		/// Out-of-range values throw, an unchanged value does nothing, and any real change raises
		/// PageChanged, which also invalidates the render.
		/// </summary>
		public int Page
		{
			get
			{
				return page;
			}
			set
			{
				if (disablePageSet)
					return;
				if (value < 0)
					throw new System.InvalidOperationException();
				if (value >= PageCount)
					throw new System.InvalidOperationException();
				if (page == value)
					return;
				page = value;
				OnPageChanged(new EventArgs());
			}
		}

		/// <summary>
		/// A coloured span of a LineInfo's text, given by start index and length; Prepare turns it
		/// into a pixel offset and width within its sub-line.
		/// </summary>
		internal class Highlighter : IComparable<Highlighter>
		{
			/// <summary>
			/// Pixel distance from the left edge of the sub-line to the start of the span, filled
			/// in by Prepare.
			/// </summary>
			internal float gapFromSublineAnchor;
			internal int order;
			internal int length;
			internal float textWidth;
			internal Color color;
			internal float height;
			internal Highlighter(int ord, int len, Color clr)
			{
				order = ord;
				length = len;
				color = clr;
				height = 0;
				gapFromSublineAnchor = 0;
				textWidth = 0;
			}
			/// <summary>
			/// Assumes the span lies inside one sub-line. It measures the sub-line prefix up to the
			/// span start and then the prefix through the span end; the width is the difference.
			/// Example: for sub-line "abcdef" starting at 10, order 12 and length 2, the gap is the
			/// width of "ab" and the width is that of "abcd" minus that gap.
			/// </summary>
			internal void Prepare(Graphics g, Font font, LineInfo li, StringFormat sf)
			{
				int idx = li.OrderToLine(order);
				int offsetFromLineHead = order - li.recapPos[idx];
				SizeF size = g.MeasureString(li.SubLine(idx).Substring(0, offsetFromLineHead), font, li.recapedLineSize[idx], sf);
				gapFromSublineAnchor = size.Width;
				size = g.MeasureString(li.SubLine(idx).Substring(0, offsetFromLineHead + length), font, li.recapedLineSize[idx], sf);
				textWidth = size.Width - gapFromSublineAnchor;
				height = size.Height;
			}
			#region IComparable<Highlighter> 成员

			/// <summary>
			/// Orders spans by start index and breaks ties by length.
			/// </summary>
			public int CompareTo(Highlighter other)
			{
				if (order < other.order)
					return -1;
				else if (order > other.order)
					return 1;
				if (length < other.length)
					return -1;
				else if (length > other.length)
					return 1;
				return 0;
			}

			#endregion
		}

		/// <summary>
		/// One source line with its wrap data: recapPos holds the start index of each sub-line in
		/// ascending order from 0, recapedLineSize the measured size of each sub-line including the
		/// line gap, and renderSize the whole line's size.
		/// </summary>
		internal class LineInfo
		{
			/// <summary>
			/// Reads 0 until Calculate or the splitting constructor has filled recapPos.
			/// </summary>
			internal int recapLineCount { get { if (recapPos != null) return recapPos.Length; else return 0; } }
			internal SizeF renderSize;
			internal string Line;
			internal int[] recapPos;
			internal SizeF[] recapedLineSize;
			/// <summary>
			/// Kept sorted by start index; AddHighlighter inserts in order and CalculateHighlighter
			/// merges and splits entries.
			/// </summary>
			internal LinkedBlockList<Highlighter> highlighters;
			internal LineInfo(string str)
			{
				renderSize = new SizeF(0, 0);
				Line = str;
				recapPos = null;
				recapedLineSize = null;
				highlighters = new LinkedBlockList<Highlighter>(4);
			}
			internal LineInfo(LineInfo li, int lineIdx, bool beforeIndex)
			{
				highlighters = new LinkedBlockList<Highlighter>(4);
				if (beforeIndex)
				{
					renderSize = new SizeF(0, 0);
					Line = li.Line.Substring(0, li.recapPos[lineIdx]);
					recapPos = new int[lineIdx];
					recapedLineSize = new SizeF[lineIdx];
					for (int i = 0; i < lineIdx; i++)
					{
						recapPos[i] = li.recapPos[i];
						recapedLineSize[i] = li.recapedLineSize[i];
					}
				}
				else
				{
					renderSize = new SizeF(0, 0);
					Line = li.Line.Substring(li.recapPos[lineIdx]);
					recapPos = new int[li.recapPos.Length - lineIdx];
					recapedLineSize = new SizeF[li.recapPos.Length - lineIdx];
					for (int i = 0; i < recapPos.Length; i++)
					{
						recapPos[i] = li.recapPos[lineIdx + i] - li.recapPos[lineIdx];
						recapedLineSize[i] = li.recapedLineSize[lineIdx + i];
					}
				}
			}
			/// <summary>
			/// 根据宽度和格式配置，计算每行的占用大小，并保存起来
			/// </summary>
			/// <param name="g">绘图context</param>
			/// <param name="font">显示字体</param>
			/// <param name="lineWidth">行宽度（像素数目）</param>
			/// <param name="sf">格式配置</param>
			internal void Calculate(Graphics g, Font font, float lineWidth, float lineGap, StringFormat sf)
			{
				//行内没有实质数据，所以以空处理
				if (Line == null || Line.Length == 0)
				{
					// An empty line still needs vertical space, so it gets one sub-line as tall as
					// a measured space plus the gap, with zero width and no highlights.
					renderSize = g.MeasureString(" ", font);
					renderSize.Width = 0;
					renderSize.Height += lineGap;
					recapPos = new int[] { 0 };
					recapedLineSize = new SizeF[] { renderSize };
					if (highlighters.Count > 0)
						highlighters.Clear();
					return;
				}
				//计算每行的大小
				SizeF sizePerLine = new SizeF(lineWidth, font.Height);
				LinkedBlockList<int> lstOrders = new LinkedBlockList<int>(4);
				LinkedBlockList<SizeF> lstSizes = new LinkedBlockList<SizeF>(4);
				SizeF totalSize = new SizeF(0, 0);
				int charactersFitted;
				int linesFilled;
				lstOrders.Add(0);
				int nLen = 0;
				// Each pass measures the rest of the line from nLen and records where the next row
				// starts. Example: 50 characters fitting 20, 20 and then 10 give recapPos
				// {0,20,40} and three sizes. The loop stops once the fitted characters reach the
				// end of the line.
				while (true)
				{
					SizeF size1 = g.MeasureString(Line.Substring(nLen), font, sizePerLine, sf, out charactersFitted, out linesFilled);
					size1.Height += lineGap;
					lstSizes.Add(size1);
					// The line's height is the sum of its row heights; its width is that of the
					// widest row.
					totalSize.Height += size1.Height;
					if (totalSize.Width < size1.Width)
						totalSize.Width = size1.Width;
					if (nLen + charactersFitted == Line.Length)
						break;
					lstOrders.Add(nLen + charactersFitted);
					nLen = nLen + charactersFitted;
				}
				//保存计算结果
				recapPos = lstOrders.ToArray();
				recapedLineSize = lstSizes.ToArray();
				renderSize = totalSize;
				// The wrap positions may have moved, so highlight spans are split again and
				// re-measured.
				CalculateHighlighter(g, font, sf);
			}
			/// <summary>
			/// First merges neighbouring spans of the same colour that touch or overlap, walking
			/// backwards so RemoveAt never shifts an index still to be visited. Example: red (5,3)
			/// and red (8,2) become red (5,5). Then every span crossing a sub-line start is cut at
			/// that start.
			/// </summary>
			private void CalculateHighlighter(Graphics g, Font font, StringFormat sf)
			{
				for (int i = highlighters.Count - 1; i > 0; i--)
				{
					if (highlighters[i].order <= highlighters[i - 1].order + highlighters[i - 1].length
						&& highlighters[i].color == highlighters[i - 1].color)
					{
						highlighters[i - 1].length += highlighters[i].length;
						highlighters.RemoveAt(i);
					}
				}
				// The tail cut off a crossing span is inserted at i+1, so the next iteration
				// visits it and cuts it again if it crosses further sub-line starts.
				for (int i = 0; i < highlighters.Count; i++)
				{
					for (int howmanyline = 1; howmanyline < recapPos.Length; howmanyline++)
					{
						if (highlighters[i].order < recapPos[howmanyline]
							&& highlighters[i].order + highlighters[i].length > recapPos[howmanyline])
						{
							//需要跨行了
							Highlighter h = new Highlighter(recapPos[howmanyline],
								highlighters[i].order + highlighters[i].length - recapPos[howmanyline], highlighters[i].color);
							highlighters[i].length = recapPos[howmanyline] - highlighters[i].order;
							highlighters.Insert(i + 1, h);
							break;
						}
					}
					highlighters[i].Prepare(g, font, this, sf);
				}
			}
			/// <summary>
			/// 获取子行字符串
			/// </summary>
			/// <param name="i">子行索引</param>
			/// <returns>子行字符串</returns>
			internal string SubLine(int i)
			{
				if (i < 0 || i >= recapPos.Length)
					throw new System.IndexOutOfRangeException();
				// The last sub-line runs to the end of Line; the others end where the next one
				// starts.
				if (i == recapPos.Length - 1)
					return Line.Substring(recapPos[i]);
				else
					return Line.Substring(recapPos[i],
						recapPos[i + 1] - recapPos[i]);
			}
			/// <summary>
			/// 根据顺序数转换成其子行索引
			/// </summary>
			/// <param name="order">顺序数</param>
			/// <returns>子行索引</returns>
			internal int OrderToLine(int order)
			{
				if (order < 0)
					throw new System.IndexOutOfRangeException();
				if (order >= Line.Length)
					return -1;
				// Scans backwards for the last sub-line starting at or before order. Example: with
				// recapPos {0,20,40}, order 25 gives 1. Orders at or past the end of the line give
				// -1.
				for (int i = recapPos.Length - 1; i > 0; i--)
					if (order >= recapPos[i])
						return i;
				return 0;
			}
			/// <summary>
			/// Returns the start index of the given sub-line, or -1 when the index is past the last
			/// sub-line.
			/// </summary>
			internal int LineToOrder(int line)
			{
				if (line < 0)
					throw new System.IndexOutOfRangeException();
				if (line >= recapPos.Length)
					return -1;
				return recapPos[line];
			}
			/// <summary>
			/// 获得子行的字符数
			/// </summary>
			/// <param name="i">子行索引</param>
			/// <returns>子行的字符数</returns>
			internal int LineLength(int i)
			{
				if (i < 0 || i >= recapPos.Length)
					throw new System.IndexOutOfRangeException();
				if (i == recapPos.Length - 1)
					return this.Line.Length - recapPos[i];
				else
					return recapPos[i + 1] - recapPos[i];
			}
			/// <summary>
			/// Clears whatever already covers the range so the new colour replaces it, then inserts
			/// before the first span starting after order to keep the list sorted, and finally
			/// re-merges, splits and measures.
			/// </summary>
			internal void AddHighlighter(int order, int length, Color clr, Graphics g, Font font, StringFormat sf)
			{
				ClearHighlighter(order, length);
				bool inserted = false;
				for (int i = 0; i < highlighters.Count; i++)
				{
					if (highlighters[i].order > order)
					{
						highlighters.Insert(i, new Highlighter(order, length, clr));
						inserted = true;
						break;
					}
				}
				if (!inserted)
					highlighters.Add(new Highlighter(order, length, clr));
				CalculateHighlighter(g, font, sf);
			}
			/// <summary>
			/// Removes coverage of order..order+length from the spans. Example: clearing (8,3) from
			/// span (5,10) leaves (5,3) and (11,4).
			/// </summary>
			internal void ClearHighlighter(int order, int length)
			{
				int start = order;
				int ending = order + length;
				for (int i = 0; i < highlighters.Count; i++)
				{
					int selfStart = highlighters[i].order;
					int selfEnding = highlighters[i].order + highlighters[i].length;
					// A span that starts before the cleared range and reaches into it is cut to
					// end at start; when it also runs past ending, the cleared range lies wholly
					// inside it, so its remainder is reinserted and nothing else needs checking.
					if (selfStart < start && start <= selfEnding)
					{
						if (ending < selfEnding)
						{
							highlighters[i].length = start - selfStart;
							highlighters.Insert(i + 1, new Highlighter(ending, selfEnding - ending, highlighters[i].color));
							return;
						}
						else
						{
							highlighters[i].length = start - selfStart;
						}
					}
					else if (start <= selfStart && selfStart < ending)
					{
						// A span starting inside the cleared range is either moved to begin at
						// ending, if it runs past it, or removed, with i stepped back so the next
						// span is not skipped.
						if (selfEnding > ending)
						{
							highlighters[i].order = ending;
							highlighters[i].length = selfEnding - ending;
							return;
						}
						else
						{
							highlighters.RemoveAt(i);
							i--;
						}
					}
				}
			}
		}
		/// <summary>
		/// Begin is the first position on the page and BeginRecapLineIndex the sub-line of
		/// Begin.Line where it starts. End is the exclusive end; EndRecapLineCount is how many
		/// leading sub-lines of End.Line the page shows, and 0 means the page ends on a line
		/// boundary.
		/// </summary>
		internal struct PageInfo
		{
			public LinePoint Begin;
			public int BeginRecapLineIndex;
			public LinePoint End;
			public int EndRecapLineCount;
			internal PageInfo(LinePoint begin, LinePoint end)
			{
				Begin = begin;
				BeginRecapLineIndex = 0;
				End = end;
				EndRecapLineCount = 0;
			}
		}

		/// <summary>
		/// 屏幕坐标点击位置
		/// </summary>
		public enum HitTestInfo
		{
			/// <summary>
			/// 在显示内容区域内
			/// </summary>
			Contents,
			/// <summary>
			/// 在左边的留白区域
			/// </summary>
			LeftPadding,
			/// <summary>
			/// 在左上角的留白区域
			/// </summary>
			LeftTopPadding,
			TopPadding,
			RightTopPadding,
			RightPadding,
			RightBottomPadding,
			BottomPadding,
			LeftBottomPadding
		}

		/// <summary>
		/// 行指针
		/// </summary>
		private LinkedBlockList<PageInfo> Pages;
		/// <summary>
		/// 行数据
		/// </summary>
		private LineInfo[] Lines;

		/// <summary>
		/// Recreated whenever ForeColor changes, and used for all text drawing.
		/// </summary>
		private Brush textBrush = null;

		/// <summary>
		/// Extra pixels added to every sub-line height in Calculate; a change takes effect only
		/// after RecalculatePages.
		/// </summary>
		public float LineGap
		{
			get { return lineGap; }
			set { lineGap = value; }
		}

		private float lineGap = 0;

		/// <summary>
		/// Compares by position alone, so align and backColor do not affect ordering.
		/// </summary>
		public struct Marker : IComparable<Marker>
		{
			public LinePoint position;

			public enum Align
			{
				Left,
				Right
			};
			public Align align;
			public Color backColor;
			#region IComparable<Marker> 成员

			public int CompareTo(Marker other)
			{
				return position.CompareTo(other.position);
			}

			#endregion
		}
		private bool guideline = false;
		/// <summary>
		/// GDI pen built from guidelinePen and used by RenderLine.
		/// </summary>
		private Pen penGuideline = null;
		public bool Guideline
		{
			get { return guideline; }
			set
			{
				guideline = value;
				InvalidateRender();
			}
		}
		private CustomPen guidelinePen = null;
		public CustomPen GuidelinePen
		{
			get { return guidelinePen; }
			set
			{
				// The pen made from the previous setting is disposed before a new one is created.
				if (penGuideline != null)
					penGuideline.Dispose();
				guidelinePen = value;
				penGuideline = guidelinePen.CreatePen();
				InvalidateRender();
			}
		}

		public int PageCount
		{
			get
			{
				return Pages.Count;
			}
		}
		/// <summary>
		/// First text position of the current page, or (0,0) while there is no page list.
		/// </summary>
		public LinePoint PageAnchor
		{
			get
			{
				if (Pages == null)
					return new LinePoint(0, 0);
				else
					return Pages[Page].Begin;
			}
		}
		public LinePoint PageEnd
		{
			get
			{
				if (Pages == null)
					return new LinePoint(0, 0);
				else
					return Pages[Page].End;
			}
		}
		public int TotalLineCount
		{
			get
			{
				return Lines.Length;
			}
		}
		private PageInfo CurrentPage
		{
			get { return Pages[Page]; }
		}

		public string PageText
		{
			get
			{
				if (Lines.Length == 0)
					return "";
				string s = "";
				PageInfo pi = Pages[Page];
				// A page inside one line gives just its part of that line. Otherwise the first line
				// contributes text from the page's start order, each line up to the end line adds a
				// line break after it, and the end line contributes its prefix only when End.Order
				// is non-zero.
				if (pi.Begin.Line == pi.End.Line)
					return Lines[pi.Begin.Line].Line.Substring(pi.Begin.Order, pi.End.Order - pi.Begin.Order);
				s = Lines[pi.Begin.Line].Line.Substring(pi.Begin.Order) + "\r\n";
				for (int i = pi.Begin.Line + 1; i < pi.End.Line; i++)
				{
					s += Lines[i].Line + "\r\n";
				}
				if (pi.End.Order != 0)
					s += Lines[pi.End.Line].Line.Substring(0, pi.End.Order) + "\r\n";
				return s;
			}
		}
		#endregion

		private IContainer components;
		/// <summary>
		/// 构造器
		/// </summary>
		public TextView()
		{
			InitializeComponent();
			// Measuring and drawing share this format, so the trailing spaces counted during
			// wrapping match what is drawn.
			MyStringFormat = new StringFormat(StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoClip);
			MyStringFormat.Alignment = StringAlignment.Near;
			MyStringFormat.LineAlignment = StringAlignment.Center;
			textBrush = new SolidBrush(ForeColor);

			managedBrush = new Dictionary<Color, Brush>();
			backRendered = new Bitmap[3];
			backRendered[0] = null;
			backRendered[1] = null;
			backRendered[2] = null;

			// Starts with one empty line and one empty page from (0,0) to (0,0), so Page,
			// PageAnchor and RenderPage work before any content is set; RecalculatePages
			// recognises this state and leaves it alone.
			Pages = new LinkedBlockList<PageInfo>(1);
			Lines = new LineInfo[1];
			Lines[0] = new LineInfo("");

			PageInfo pi = new PageInfo(new LinePoint(0, 0), new LinePoint(0, 0));
			Pages.Add(pi);
			// Page is already 0, so the setter returns without raising PageChanged.
			Page = 0;
			highlightedLines = new HashSet<int>();
			Guideline = true;
			GuidelinePen = new CustomPen(CustomPen.PenStyle.LongDash, 2.0f, Color.SkyBlue);
		}

		#region 界面事件处理定义
		/// <summary>
		/// 前上页翻页事件
		/// </summary>
		public event EventHandler PageUp;
		/// <summary>
		/// 后下页翻页事件
		/// </summary>
		public event EventHandler PageDown;
		/// <summary>
		/// 页内容改变事件
		/// </summary>
		public event EventHandler PageChanged;
		/// <summary>
		/// 页数量改变事件
		/// </summary>
		public event EventHandler PageCountChanged;
		/// <summary>
		/// Goes through OnPageUp, which moves only when the current page is not the first.
		/// </summary>
		public void FirePageUp()
		{
			OnPageUp(new EventArgs());
		}
		public void FirePageDown()
		{
			OnPageDown(new EventArgs());
		}
		/// <summary>
		/// 设置要预览的内容
		/// </summary>
		/// <param name="lines">要预览的内容</param>
		public void SetContents(LinkedBlockList<string> lines)
		{
			SetContents(lines, new LinePoint(0, 0));
		}

		/// <summary>
		/// 设置要预览的内容
		/// </summary>
		/// <param name="lines">要预览的内容</param>
		/// <param name="historicAnchor">预览后要显示的位置</param>
		public void SetContents(LinkedBlockList<string> lines, LinePoint historicAnchor)
		{
			// The old LineInfo objects and their highlights are discarded, so the record of
			// highlighted lines is reset too.
			highlightedLines.Clear();
			Graphics g = CreateGraphics();
			//内容检查
			if (lines.Count == 0)
				lines.Add("");

			//内容转换
			LineInfo[] li = new LineInfo[lines.Count];
			int i = 0;
			foreach (string s in lines)
			{
				li[i++] = new LineInfo(s);
			}

			g.Dispose();
			//保存转换后的内容
			Lines = li;
			//计算分页
			RecalculatePages(false);
			// Chooses the page that contains the anchor; if no page does, Page keeps its value.
			ShowAnchor(historicAnchor);
			InvalidateRender();
		}

		/// <summary>
		/// 重新计算分页
		/// </summary>
		private void RecalculatePagesThread(object param)
		{
			// Adds line heights into linePassed. A line that fits adds its full height; otherwise
			// its rows are added one at a time, and each row that would overflow closes the page
			// at that row's start and opens a new one whose height starts with that row. Example:
			// area 100, linePassed 90, a line of three 20px rows: row 0 overflows, the page ends
			// at (i,0), and the new page reaches 20, 40 and then 60.
			FormProgress progress = param as FormProgress;
			Graphics g = CreateGraphics();
			LinkedBlockList<PageInfo> lstTemporaryPages = new LinkedBlockList<PageInfo>(64);
			float linePassed = 0;
			PageInfo page = new PageInfo();
			Size rcArea = new Size(ClientSize.Width - Padding.Left - Padding.Right,
				ClientSize.Height - Padding.Top - Padding.Bottom);
			for (int i = 0; i < Lines.Length; i++)
			{
				LineInfo li = Lines[i];
				//计算文字大小
				li.Calculate(g, Font, rcArea.Width, LineGap, MyStringFormat);
				//加入行显示的大小会超过窗口可见矩形
				if (linePassed + li.renderSize.Height > rcArea.Height)
				{
					//计算要打折行之前的行是否也能在
					page.End.Line = i;
					// End defaults to the start of line i, so when even the first row overflows,
					// the whole line moves to the next page.
					page.End.Order = 0;
					page.EndRecapLineCount = 0;
					for (int j = 0; j < li.recapLineCount; j++)
					{
						if (linePassed + li.recapedLineSize[j].Height > rcArea.Height)
						{
							//如果打折行的高度足够，那么思考折行之前的行可以容纳的行数
							page.EndRecapLineCount = j;
							// Row indexes here count from the line's start, which matches
							// RenderPage drawing BeginRecapLineIndex up to EndRecapLineCount when
							// a page begins and ends in the same line.
							page.End.Order = li.recapPos[j];
							lstTemporaryPages.Add(page);
							//起始行是正好多余的行
							page.Begin = page.End;
							page.BeginRecapLineIndex = page.EndRecapLineCount;
							// The row that did not fit becomes the first row of the new page.
							linePassed = li.recapedLineSize[j].Height;
						}
						else
						{
							linePassed += li.recapedLineSize[j].Height;
						}
					}
				}
				else
				{
					linePassed += li.renderSize.Height;
				}
				progress.nProgress = i;
			}
			g.Dispose();
			//结束行是额外的
			page.End.Line = Lines.Length;
			page.End.Order = 0;
			page.EndRecapLineCount = 0;
			lstTemporaryPages.Add(page);
			// The page list is swapped in one assignment; until then readers still see the old
			// list.
			Pages = lstTemporaryPages;
			progress.nProgress = progress.nTotal;
		}
		public void RecalculatePages(bool force = true)
		{
			// With no client area, or with no real content while the constructor's empty page is
			// still in place, the previous Pages stay as they are.
			if (ClientSize.Width == 0 || ClientSize.Height == 0)
				return;
			if (Lines == null)
				return;
			if (Lines.Length == 0)
				return;
			if (Lines.Length == 1 && Lines[0].Line.Length == 0 && Pages[PageCount - 1].End.Line == 0)
				return;

			// The old count and anchor are kept so a change in page count can be reported and,
			// when force is set, the same text position can be shown on the new pages.
			int nPageCountOld = PageCount;
			LinePoint lpOldAnchor = PageAnchor;
			{
				FormProgress progress = new FormProgress();
				// The thread is not started here; it is handed to the dialog through
				// progress.thread, and ShowDialog blocks until the dialog closes.
				System.Threading.Thread thrd = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(RecalculatePagesThread));
				progress.nProgress = 0;
				progress.nTotal = Lines.Length;
				progress.thread = thrd;
				progress.ShowDialog(this);
			}
			if (nPageCountOld != PageCount)
			{
				// Page assignments made by PageCountChanged handlers are ignored while this flag
				// is set.
				disablePageSet = true;
				OnPageCountChanged(new EventArgs());
				disablePageSet = false;
			}
			// SetContents passes false because it shows its own anchor afterwards.
			if (force)
				ShowAnchor(lpOldAnchor);
			InvalidateRender();
		}
		#endregion

		#region 点击位置判断
		/// <summary>
		/// 判断点是否在客户区域的某个区域内
		/// </summary>
		/// <param name="pt">屏幕坐标点</param>
		/// <returns>屏幕坐标点击位置</returns>
		public HitTestInfo HitTest(Point pt)
		{
			// X decides left, right or contents first, then Y refines that into a corner, top or
			// bottom. The comparisons are strict, so a point exactly on a padding edge counts as
			// contents. Example: with padding 10, the point (5,5) gives LeftTopPadding.
			HitTestInfo info = HitTestInfo.Contents;
			if (pt.X < Padding.Left)
				info = HitTestInfo.LeftPadding;
			else if (pt.X > ClientSize.Width - Padding.Right)
				info = HitTestInfo.RightPadding;

			if (pt.Y < Padding.Top)
			{
				if (info == HitTestInfo.LeftPadding)
					info = HitTestInfo.LeftTopPadding;
				else if (info == HitTestInfo.RightPadding)
					info = HitTestInfo.RightTopPadding;
				else
					info = HitTestInfo.TopPadding;
			}
			else if (pt.Y > ClientSize.Height - Padding.Bottom)
			{
				if (info == HitTestInfo.LeftPadding)
					info = HitTestInfo.LeftBottomPadding;
				else if (info == HitTestInfo.RightPadding)
					info = HitTestInfo.RightBottomPadding;
				else
					info = HitTestInfo.BottomPadding;
			}
			return info;
		}
		/// <summary>
		/// 计算横坐标位于哪个文字之上
		/// </summary>
		/// <param name="txt">字符串本身</param>
		/// <param name="renderedWidth">渲染之后的宽度</param>
		/// <param name="x">位置坐标</param>
		/// <returns>本行字符索引</returns>
		private int XToIndex(string txt, float renderedWidth, int x)
		{
			// Points right of the measured width map to the end of the text and negative points to
			// its start.
			if (x > renderedWidth)
				return txt.Length;
			if (x < 0)
				return 0;
			// Proportional first guess, refined by measuring prefixes. Example: width 100, 20
			// characters and x 37 start at index 7, then step down while the prefix is wider than
			// x, or step up until the prefix reaches x and return one less.
			int idx = (int)(x / renderedWidth * txt.Length);
			using (Graphics g = CreateGraphics())
			{
				SizeF size = g.MeasureString(txt.Substring(0, idx), Font, (int)renderedWidth, MyStringFormat);
				//当前要渲染的个数的宽度 > 理论计算宽度
				if (size.Width > x)
				{
					//那么往前逐步减少要渲染的字符个数
					while (size.Width > x && idx > 0)
					{
						idx--;
						size = g.MeasureString(txt.Substring(0, idx), Font, (int)renderedWidth, MyStringFormat);
					}
					return idx;
				}
				else //size.Width <= x
				{
					//那么往前逐步增加要渲染的字符个数
					while (size.Width < x && idx < txt.Length)
					{
						idx++;
						size = g.MeasureString(txt.Substring(0, idx), Font, (int)renderedWidth, MyStringFormat);
					}
					//idx就是要显示的文字个数
					return idx - 1;
				}
			}
		}
		/// <summary>
		/// 将屏幕坐标转换成文本内坐标
		/// </summary>
		/// <param name="pt">屏幕坐标</param>
		/// <returns>文本内坐标</returns>
		public LinePoint PointToLine(Point pt)
		{
			// Walks the rows of the current page from the top with a band rc one row tall; points
			// outside the content area return (-1,-1).
			if (HitTest(pt) != HitTestInfo.Contents)
				return new LinePoint(-1, -1);
			RectangleF rc = new RectangleF(
					Padding.Left,
					Padding.Top,
					ClientSize.Width - Padding.Left - Padding.Right,
					0);
			PageInfo pi = Pages[Page];
			LineInfo li = Lines[pi.Begin.Line];
			//那么查看第一行的折行，收集高度，当被折叠的多行时，看多言折叠多行中的哪一行
			for (int i = pi.BeginRecapLineIndex; i < li.recapLineCount; i++)
			{
				rc.Height = li.recapedLineSize[i].Height;
				if (rc.Contains(pt))
				{
					return new LinePoint(pi.Begin.Line, li.recapPos[i]);
				}
				rc.Y += rc.Height;
			}
			//然后看第二行之后的，如果不在中间的行里面
			for (int i = pi.Begin.Line + 1; i < pi.End.Line; i++)
			{
				li = Lines[i];
				// A line whose whole height lies above the point is skipped in one step; otherwise
				// its rows are tested, and the column comes from XToIndex.
				if (pt.Y < rc.Top + li.renderSize.Height)
				{
					//那么查看该行的折行
					for (int j = 0; j < li.recapLineCount; j++)
					{
						rc.Height = li.recapedLineSize[j].Height;
						if (rc.Contains(pt))
						{
							string s = li.SubLine(j);
							int idx = XToIndex(s, li.recapedLineSize[j].Width, pt.X - Padding.Left);
							return new LinePoint(i, li.recapPos[j] + idx);
						}
						rc.Y += rc.Height;
					}
				}
				else
					rc.Y += li.renderSize.Height;
			}
			//那么最后也有可能在最后一页的范围之内
			if (pi.EndRecapLineCount > 0)
			{
				// In the first and last partial lines only the start index of the hit row is
				// returned, not a column.
				li = Lines[pi.End.Line];
				for (int i = 0; i < pi.EndRecapLineCount; i++)
				{
					rc.Height = li.recapedLineSize[i].Height;
					if (rc.Contains(pt))
					{
						return new LinePoint(pi.End.Line, li.recapPos[i]);
					}
					rc.Y += rc.Height;
				}
			}
			return new LinePoint(-1, -1);
		}
		/// <summary>
		/// 获取文本内某行的原始内容
		/// </summary>
		/// <param name="i">行序号</param>
		/// <returns>行内容</returns>
		public string GetLine(int i)
		{
			// Indexes out of range give an empty string instead of throwing.
			if (i < 0 || i >= Lines.Length)
				return "";
			return Lines[i].Line;
		}
		#endregion

		#region 内容显示相关函数
		/// <summary>
		/// 显示到文本内某个坐标
		/// </summary>
		/// <param name="lp">文本内坐标</param>
		public void ShowAnchor(LinePoint lp)
		{
			//查找这个坐标所在的页面
			for (int i = 0; i < Pages.Count; i++)
			{
				// Linear search for the page whose half-open range holds lp; the Page setter
				// raises PageChanged only when the page actually differs.
				if (Pages[i].Begin <= lp && lp < Pages[i].End)
				{
					Page = i;
					return;
				}
			}
		}

		#region GDI+绘图对象池
		/// <summary>
		/// Indexes of lines given highlights since the last SetContents, so ClearAllHighlight only
		/// visits those lines.
		/// </summary>
		private HashSet<int> highlightedLines;
		/// <summary>
		/// One SolidBrush per highlight colour, created in RenderLine on first use and disposed in
		/// Dispose.
		/// </summary>
		private Dictionary<Color, Brush> managedBrush;
		/// <summary>
		/// Tab stops on this format are reset by UpdateTabstops whenever the font or client size
		/// changes.
		/// </summary>
		private StringFormat MyStringFormat;
		#endregion
		/// <summary>
		/// 按照给出的坐标渲染图形
		/// </summary>
		/// <param name="g">绘图context</param>
		/// <param name="rcView">客户区域</param>
		/// <param name="pos">绘图坐标</param>
		/// <param name="li">行数据</param>
		/// <param name="subLineIdx">子行索引</param>
		private void RenderLine(Graphics g, RectangleF rcView, PointF pos, LineInfo li, int subLineIdx)
		{
			// Highlight boxes are filled before the text so the text draws on top. A span is drawn
			// only when it fits inside this sub-line, which the splitting in CalculateHighlighter
			// provides for.
			int beginOrder = li.LineToOrder(subLineIdx);
			int endingOrder = beginOrder + li.LineLength(subLineIdx);
			foreach (Highlighter h in li.highlighters)
			{
				if (beginOrder <= h.order && h.order + h.length <= endingOrder)
				{
					RectangleF r = new RectangleF(
						pos.X + h.gapFromSublineAnchor,
						pos.Y,
						h.textWidth,
						h.height);
					if (!managedBrush.ContainsKey(h.color))
						managedBrush.Add(h.color, new SolidBrush(h.color));
					g.FillRectangle(managedBrush[h.color], r);
				}
			}
			if (Guideline)
			{
				// The guideline sits one third of the line gap above the row's bottom, inside the
				// gap that Calculate adds to every row height.
				float y = pos.Y + li.recapedLineSize[subLineIdx].Height - lineGap * 0.333f;
				g.DrawLine(penGuideline, rcView.Left, y, rcView.Right, y);
			}
			g.DrawString(li.SubLine(subLineIdx), Font, textBrush,
				new RectangleF(pos, li.recapedLineSize[subLineIdx]), MyStringFormat);
		}

		/// <summary>
		/// 按照页码数渲染图形
		/// </summary>
		/// <param name="nPage">页码</param>
		/// <returns>按照分页数渲染结果</returns>
		public Bitmap RenderPage(int nPage)
		{
			// The caller owns the returned bitmap; OnPaint caches it and InvalidateRender disposes
			// it.
			Bitmap bk = new Bitmap(ClientSize.Width, ClientSize.Height);
			Graphics g = System.Drawing.Graphics.FromImage(bk);
			g.Clear(BackColor);
			// The constructor's placeholder page yields a blank page.
			if (PageCount == 1 && Pages[nPage].Begin == Pages[nPage].End)
			{
				g.Dispose();
				return bk;
			}

			RectangleF rcView = new RectangleF(
				Padding.Left,
				Padding.Top,
				ClientSize.Width - Padding.Left - Padding.Right,
				ClientSize.Height - Padding.Top - Padding.Bottom);
			PointF pos = new PointF(Padding.Left, Padding.Top);
			PageInfo pi = Pages[nPage];
			LineInfo li = Lines[pi.Begin.Line];
			//渲染首行
			int firstLineEnd = pi.Begin.Line == pi.End.Line ? pi.EndRecapLineCount : li.recapLineCount;
			for (int i = pi.BeginRecapLineIndex; i < firstLineEnd; i++)
			{
				RenderLine(g, rcView, pos, li, i);
				pos.Y += li.recapedLineSize[i].Height;
			}
			//渲染最后一行之前的行
			for (int i = pi.Begin.Line + 1; i < pi.End.Line; i++)
			{
				li = Lines[i];
				for (int j = 0; j < li.recapLineCount; j++)
				{
					RenderLine(g, rcView, pos, li, j);
					pos.Y += li.recapedLineSize[j].Height;
				}
			}
			//渲染最后一行（有可能折行）
			if (pi.EndRecapLineCount > 0 && pi.Begin.Line != pi.End.Line)
			{
				// Draws the leading rows of End.Line that belong to this page; the same-line case
				// was already drawn above.
				li = Lines[pi.End.Line];
				for (int i = 0; i < pi.EndRecapLineCount; i++)
				{
					RenderLine(g, rcView, pos, li, i);
					pos.Y += li.recapedLineSize[i].Height;
				}
			}
			g.Dispose();
			return bk;
		}
		#endregion

		#region 页内容搜索相关函数
		/// <summary>
		/// 计算坐标点落在哪个页面之内，如果没有返回-1
		/// </summary>
		/// <param name="lp">坐标点</param>
		/// <returns>页索引</returns>
		public int GetPage(LinePoint lp)
		{
			// The current page is checked first, and positions before the first page or at or
			// after the last page's End give -1.
			if (Pages[Page].Begin <= lp && lp < Pages[Page].End)
				return Page;
			if (lp < Pages[0].Begin || Pages[PageCount - 1].End <= lp)
				return -1;
			//用二分法+遍历法搜索
			int left = 0;
			int right = PageCount;
			while (left != right)
			{
				// Once at most three pages remain, each is tested directly before bisecting again.
				if (right - left < 4)
				{
					//如果总共加起来页数不足4页，那么遍历查找
					if (Pages[left].Begin <= lp && lp < Pages[left].End)
						return left;
					if (left < right && Pages[left + 1].Begin <= lp && lp < Pages[left + 1].End)
						return left + 1;
					if (left < right && Pages[left + 2].Begin <= lp && lp < Pages[left + 2].End)
						return left + 2;
				}
				int mid = (left + right) / 2;
				// Pages are in ascending order of Begin, so lp at or after Pages[mid].Begin puts
				// the answer at mid or later.
				if (lp >= Pages[mid].Begin)
				{
					left = mid;
				}
				else
					right = mid;
			}
			return left;
		}
		/// <summary>
		/// 反向查找
		/// </summary>
		/// <param name="txt">查找目标</param>
		/// <param name="lpFrom">查找起点</param>
		/// <returns>查找到的结果</returns>
		public LinePoint FindReverse(string txt, LinePoint lpFrom)
		{
			//-1一般是初始化状态，那么取可见内容的倒数第一个字符
			if (lpFrom.Line < 0)
				lpFrom = Pages[Page].End;
			//如果是首行的首个字符，那么则查找最后一行的倒数第一个
			if (lpFrom.Line == 0 && lpFrom.Order == 0)
				lpFrom = Pages[PageCount - 1].End;
			//向前查找从起点开始所在的行，在行内开始的位置之前的有没有匹配目标
			int nLine = lpFrom.Line;
			//前提条件不能是在末尾之前
			if (lpFrom.Order != 0)
			{
				// Only the text before lpFrom.Order is searched, so a match must end at or before
				// that point; earlier lines are then searched whole, from the back. Starting at
				// (0,0) restarts from the last page's End, (Lines.Length,0), whose zero Order
				// skips this step and begins at the last line. No match gives (-1,0).
				string s = Lines[lpFrom.Line].Line.Substring(0, lpFrom.Order);
				int idx = s.LastIndexOf(txt);
				if (idx >= 0)
				{
					//找到......
					return new LinePoint(lpFrom.Line, idx);
				}
			}
			//获取前一行开始，查找匹配目标
			nLine--;
			for (; nLine >= 0; nLine--)
			{
				int idx = Lines[nLine].Line.LastIndexOf(txt);
				if (idx >= 0)
				{
					//找到............
					return new LinePoint(nLine, idx);
				}
			}
			return new LinePoint(-1, 0);
		}
		/// <summary>
		/// 搜索目标
		/// </summary>
		/// <param name="txt">查找目标</param>
		/// <param name="lpFrom">查找起点</param>
		/// <returns>查找结果</returns>
		public LinePoint Find(string txt, LinePoint lpFrom)
		{
			// A negative line starts at the current page's anchor. The search on the start line
			// begins at lpFrom.Order itself, so a match at lpFrom is found again; to move past a
			// hit, pass a later position. The search does not wrap, and no match gives (-1,0).
			if (lpFrom.Line < 0)
				lpFrom = PageAnchor;
			int nLine = lpFrom.Line;

			if (lpFrom.Order != 0)
			{
				string s = Lines[lpFrom.Line].Line.Substring(lpFrom.Order);
				int idx = s.IndexOf(txt);
				if (idx >= 0)
				{
					//找到了结果
					return new LinePoint(lpFrom.Line, lpFrom.Order + idx);
				}
				nLine++;
			}
			for (; nLine < Lines.Length; nLine++)
			{
				int idx = Lines[nLine].Line.IndexOf(txt);
				if (idx >= 0)
				{
					//找到............
					return new LinePoint(nLine, idx);
				}
			}
			return new LinePoint(-1, 0);
		}
		#endregion

		#region 默认事件响应
		/// <summary>
		/// 设置文字颜色
		/// </summary>
		/// <param name="e"></param>
		protected override void OnForeColorChanged(EventArgs e)
		{
			// The old brush is released before the new colour's brush replaces it.
			base.OnForeColorChanged(e);
			if (textBrush != null)
				textBrush.Dispose();
			textBrush = new SolidBrush(ForeColor);
		}
		/// <summary>
		/// 渲染整个列表
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			// The bitmap was rendered at the client size of that moment and is scaled to the
			// current ClientRectangle when drawn.
			Graphics g = pe.Graphics;
			g.Clear(BackColor);
			// The page is rendered only when no cached bitmap exists, that is after
			// InvalidateRender.
			if (this.backRendered[1] == null)
				backRendered[1] = RenderPage(Page);
			g.DrawImage(backRendered[1], this.ClientRectangle);
		}
		/// <summary>
		/// 向上翻页
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnPageUp(EventArgs e)
		{
			// Changing Page already raises PageChanged through the setter.
			if (Page >= 1)
			{
				--Page;
				// PageUp is raised only when the page actually moved.
				if (PageUp != null) PageUp(this, e);
			}
		}
		/// <summary>
		/// 向下翻页
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnPageDown(EventArgs e)
		{
			// The page moves only when it is not the last one, and PageDown is raised only then.
			if (Page < PageCount - 1)
			{
				++Page;
				if (PageDown != null) PageDown(this, e);
			}
		}
		/// <summary>
		/// 翻页数变化
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnPageCountChanged(EventArgs e)
		{
			if (PageCountChanged != null) PageCountChanged(this, e);
		}
		/// <summary>
		/// 页面变化
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnPageChanged(EventArgs e)
		{
			if (PageChanged != null) PageChanged(this, e);
			InvalidateRender();
		}
		/// <summary>
		/// 文本内容变化
		/// </summary>
		/// <param name="e"></param>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
		}
		/// <summary>
		/// Call after any change to what the page shows: it disposes the cached bitmaps and
		/// requests a repaint, which renders the page again.
		/// </summary>
		public void InvalidateRender()
		{
			if (backRendered != null)
			{
				for (int i = 0; i < backRendered.Length; i++)
					if (backRendered[i] != null)
					{
						backRendered[i].Dispose();
						backRendered[i] = null;
					}
			}
			Invalidate();
		}
		void UpdateTabstops()
		{
			// The tab width is that of eight spaces in the current font. When the client is
			// narrower than two tab widths, a single stop at the full width is set.
			if (ClientSize.Width == 0)
				return;
			Graphics g = CreateGraphics();
			SizeF chSize = g.MeasureString("        ", this.Font, this.ClientSize.Width, MyStringFormat);
			g.Dispose();
			if (this.ClientSize.Width < chSize.Width * 2)
			{
				float[] tabs2 = new float[1];
				for (int i = 0; i < tabs2.Length; i++)
					tabs2[i] = this.ClientSize.Width;
				MyStringFormat.SetTabStops(0, tabs2);
			}
			else
			{
				// Example: a width of 400 and a tab of 40 give (int)(400/40)-1 = 9 stops of 40
				// each.
				float[] tabs = new float[(int)(this.ClientSize.Width / chSize.Width) - 1];
				for (int i = 0; i < tabs.Length; i++)
					tabs[i] = chSize.Width;
				MyStringFormat.SetTabStops(0, tabs);
			}
		}
		/// <summary>
		/// Tab stops depend on the client width, so they are recomputed on resize.
		/// </summary>
		protected override void OnClientSizeChanged(EventArgs e)
		{
			base.OnClientSizeChanged(e);
			UpdateTabstops();
		}
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			UpdateTabstops();
		}
		#endregion

		#region 页面颜色修饰
		/// <summary>
		/// 颜色描绘
		/// </summary>
		/// <param name="lp">锚点</param>
		/// <param name="len">长度</param>
		/// <param name="clr">颜色</param>
		public void Highlight(LinePoint lp, int len, Color clr)
		{
			if (lp.Line < 0 || lp.Line >= TotalLineCount)
				throw new IndexOutOfRangeException();
			using (Graphics g = CreateGraphics())
			{
				do
				{
					// lineEnd is the length highlighted on this line, cut back so it ends at the
					// end of the line.
					int lineEnd = Lines[lp.Line].Line.Length < lp.Order + len ? Lines[lp.Line].Line.Length - lp.Order : len;
					Lines[lp.Line].AddHighlighter(lp.Order, lineEnd, clr, g, Font, MyStringFormat);
					highlightedLines.Add(lp.Line);
					lp.Line++; lp.Order = 0;
					len -= lineEnd;
				} while (len > 0 && lp.Line < TotalLineCount);
			}
			InvalidateRender();
		}
		/// <summary>
		/// 清空所有的渲染色
		/// </summary>
		public void ClearAllHighlight()
		{
			// Clears every span on each recorded line by clearing the line's full length.
			foreach (int i in highlightedLines)
			{
				Lines[i].ClearHighlighter(0, Lines[i].Line.Length);
			}
			InvalidateRender();
		}
		#endregion

		/// <summary>
		/// 释放对象
		/// </summary>
		/// <param name="disposing">true:释放 false:不用管</param>
		protected override void Dispose(bool disposing)
		{
			// The text brush and guideline pen are released on both dispose paths.
			if (textBrush != null)
			{
				textBrush.Dispose();
				textBrush = null;
			}
			if (penGuideline != null)
			{
				penGuideline.Dispose();
				penGuideline = null;
			}
			// Managed resources go only when disposing: cached brushes, the cached bitmaps through
			// InvalidateRender, and the shared StringFormat.
			if (disposing)
			{
				foreach (Brush b in managedBrush.Values)
					b.Dispose();
				managedBrush.Clear();
				InvalidateRender();
				MyStringFormat.Dispose();
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region 组件设计器生成的代码
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
