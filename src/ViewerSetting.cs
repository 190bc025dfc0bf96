/*
 * Keeps a text viewer's settings, file history and bookmarks in one XML document that is loaded
 * from and saved to a single file. Each setting object owns one XML element. Typed binder objects
 * mirror single attributes of that element: reads use a cached copy, writes update both the cache
 * and the attribute, and attaching an element either pulls existing attributes in or writes cached
 * values out. The constructor builds defaults before loading, so settings missing from the file
 * keep their defaults. The history and bookmark methods mark the settings dirty, and an optional
 * background thread saves the document once changes settle or have waited too long.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using System.Xml;
using System.Drawing;

namespace TextViewer
{
	public class ViewerSetting
	{
		////////////////////////////////////////
		// tags, names
		public static string TagRoot = "root";
		public static string TagGlobal = "global";
		public static string TagHistory = "history";
		public static string TagBookmark = "bookmark";
		/// <summary>
		/// Load accepts history children named either file or entry; SetLastest creates entry
		/// elements.
		/// </summary>
		public static string TagFile = "file";
		public static string TagEntry = "entry";

		public static string AttributeDefaultEncoding = "DefaultEncoding";
		public static string AttributeBackColor = "BackColor";
		public static string AttributeForeColor = "ForeColor";
		public static string AttributeHighlightColor = "HighlightColor";
		public static string AttributeFont = "Font";
		public static string AttributeViewerSize = "ViewerSize";
		public static string AttributeViewerPosition = "ViewerPos";
		public static string AttributeRollover = "rollover";
		/// <summary>
		/// Attribute on the history element that holds the path of the most recently opened file;
		/// Load uses it to pick lastFile.
		/// </summary>
		public static string AttributeLastest = "last";

		public static string AttributePath = "path";
		public static string AttributeAnchor = "anchor";
		public static string AttributeEncoding = "encoding";
		public static string AttributeUpdate = "update";

		public static string AttributeLineGap = "linegap";
		public static string AttributeGuideline = "guideline";
		public static string AttributeGuidelineStyle = "guideline-style";

		///////////////////////////////

		private FileHistory lastFile;
		private string SettingFile;
		/// <summary>
		/// The whole settings tree; binders write straight into it, so Save only needs to serialize
		/// this document.
		/// </summary>
		private XmlDocument Setting;
		/// <summary>
		/// Time of the latest Dirty call; the autosave thread waits until ten seconds have passed
		/// since it.
		/// </summary>
		private DateTime dirtyTime;
		/// <summary>
		/// Time of the latest Save attempt, successful or not. It stays DateTime.MinValue until the
		/// first save, so the first dirty check after startup already exceeds the five-minute limit
		/// and saves at once.
		/// </summary>
		private DateTime lastSave;

		/// <summary>
		/// bDirty, bShutdown and threadAutoSave are read and written under lock(this), which Dirty,
		/// Save and the autosave thread share.
		/// </summary>
		private bool bDirty;
		private bool bShutdown;

		private Thread threadAutoSave;

		///////////////////////////////
		// utilities
		private static XmlNode SafeNode(XmlNode node, string name)
		{
			// Returns the named child element, first creating and appending an empty one if none
			// exists, so the result is null only when node itself is null. When several children
			// share the name, the first is returned.
			if(node == null) {
				return null;
			}
			if(node[name] == null) {
				node.AppendChild(node.OwnerDocument.CreateNode(
					XmlNodeType.Element, name, null));
			}
			return node[name];
		}

		/// <summary>
		/// Same get-or-create pattern as SafeNode, applied to an attribute; a newly created
		/// attribute is empty until the caller sets its value.
		/// </summary>
		private static XmlAttribute SafeAttr(XmlNode node, string name)
		{
			if(node == null) {
				return null;
			}
			if(node.Attributes[name] == null) {
				node.Attributes.Append(node.OwnerDocument.CreateAttribute(name));
			}
			return node.Attributes[name];
		}

		///////////////////////////////
		// binders
		#region AttributeBind

		internal interface IAttributeBindOwner
		{
			/// <summary>
			/// Node is the element the binders read and write, and it may be null while a setting
			/// object is detached; Document supplies the factory for new attributes.
			/// </summary>
			XmlNode Node { get; }
			XmlDocument Document { get; }
		}

		/// <summary>
		/// Mirrors one named attribute of the owner's current element as a typed value. The cached
		/// val answers reads; the attribute is kept in step on writes and resynchronized whenever
		/// the owner switches elements. Subclasses define the text form through ToString and Parse,
		/// which must round-trip.
		/// </summary>
		internal abstract class AttributeBind<T> : IDisposable
		{
			protected IAttributeBindOwner Owner { get; private set; }
			protected XmlNode Node { get { return Owner.Node; } }
			/// <summary>
			/// Looked up by name on every access, so it follows whatever element the owner holds
			/// now, and it is null while the owner is detached.
			/// </summary>
			protected XmlAttribute Attribute
			{
				get
				{
					if(Owner.Node == null) return null;
					return Owner.Node.Attributes[Name];
				}
			}
			protected string Name { get; private set; }

			protected T val { get; private set; }
			internal T Value
			{
				get { return val; }
				// The value is stored first because ToString formats val. While the owner is
				// detached only the cache changes, and NodeUpdated writes it out later.
				set
				{
					val = value;
					if(Node != null) {
						if(Attribute == null) {
							Node.Attributes.Append(Owner.Document.CreateAttribute(Name));
						}
						Attribute.Value = ToString();
					}
				}
			}

			/// <summary>
			/// Both checks throw NullReferenceException, including for a name that is only
			/// whitespace. The owner usually has no element yet while its binders are built, so val
			/// normally stays default(T) until a Value set or NodeUpdated.
			/// </summary>
			internal AttributeBind(IAttributeBindOwner owner, string name)
			{
				if(owner == null) {
					throw new NullReferenceException();
				}
				if(name == null || name.Trim().Length == 0) {
					throw new NullReferenceException();
				}

				Owner = owner;
				Name = name;
				if(Attribute != null) {
					val = Parse(Attribute.Value);
				}
			}

			~AttributeBind()
			{
				Owner = null;
				Name = null;
			}

			/// <summary>
			/// Called by the owner after it switches elements. A missing attribute is created and
			/// filled from the cached value, while an existing one replaces the cached value.
			/// Values already in a loaded file therefore win, and absent ones get whatever was set
			/// before attaching. A Parse failure here throws out of the owner's Node setter.
			/// </summary>
			internal void NodeUpdated()
			{
				if(Node != null) {
					if(Attribute == null) {
						Node.Attributes.Append(Owner.Document.CreateAttribute(Name));
						Attribute.Value = ToString();
					}
					else {
						val = Parse(Attribute.Value);
					}
				}
			}

			abstract internal T Parse(string str);

			public override string ToString() { return val.ToString(); }

			public void Dispose()
			{
				Owner = null;
				Name = null;
			}
		}

		/// <summary>
		/// Writes true or false. Parse treats TRUE, T, YES or Y in any letter case as true, and any
		/// other text, including an empty string, as false.
		/// </summary>
		internal class BoolAttrBind : AttributeBind<bool>
		{
			internal BoolAttrBind(IAttributeBindOwner owner, string name)
				: base(owner, name)
			{
			}
			public override string ToString()
			{
				return (val ? "true" : "false");
			}
			internal override bool Parse(string str)
			{
				if(str.ToUpper() == "TRUE" || str.ToUpper() == "T" ||
					str.ToUpper() == "YES" || str.ToUpper() == "Y") {
					return true;
				}
				else {
					return false;
				}
			}
		}

		internal class StringAttrBind : AttributeBind<string>
		{
			internal StringAttrBind(IAttributeBindOwner owner, string name)
				: base(owner, name)
			{
			}
			public override string ToString()
			{
				return val;
			}
			internal override string Parse(string str)
			{
				return str;
			}
		}

		/// <summary>
		/// int.Parse throws on empty or non-numeric text.
		/// </summary>
		internal class IntAttrBind : AttributeBind<int>
		{
			internal IntAttrBind(IAttributeBindOwner owner, string name)
				: base(owner, name)
			{
			}
			public override string ToString()
			{
				return val.ToString();
			}
			internal override int Parse(string str)
			{
				return int.Parse(str);
			}
		}

		/// <summary>
		/// Writes two decimals in the current culture, so 5.0f becomes 5.00 and 1.234f reads back
		/// as 1.23.
		/// </summary>
		internal class FloatAttrBind : AttributeBind<float>
		{
			internal FloatAttrBind(IAttributeBindOwner owner, string name)
				: base(owner, name)
			{
			}
			public override string ToString()
			{
				return val.ToString("F2");
			}
			internal override float Parse(string str)
			{
				return float.Parse(str);
			}
		}

		/// <summary>
		/// Stored as the signed 32-bit ARGB integer, so an opaque color is negative; opaque black
		/// is written as -16777216. Parse returns plain ARGB colors, never named ones.
		/// </summary>
		internal class ColorAttrBind : AttributeBind<Color>
		{
			internal ColorAttrBind(IAttributeBindOwner owner, string name)
				: base(owner, name)
			{
			}
			public override string ToString()
			{
				return val.ToArgb().ToString();
			}
			internal override Color Parse(string str)
			{
				return Color.FromArgb(int.Parse(str));
			}
		}

		internal class FontAttrBind : AttributeBind<Font>
		{
			internal FontAttrBind(IAttributeBindOwner owner, string name)
				: base(owner, name)
			{
			}

			public override string ToString()
			{
				// Style.ToString() for combined flags gives "Bold, Italic", which adds commas. For
				// example "Arial,9,Bold, Italic" splits into four parts, so Parse scans every part
				// from index 2 on and trims each one. The size is written and read with a dot in every
				// culture, so a fractional size never adds a comma.
				return string.Format("{0},{1},{2}", val.Name, val.SizeInPoints.ToString(System.Globalization.CultureInfo.InvariantCulture), val.Style.ToString());
			}

			/// <summary>
			/// Part 0 is the family and part 1 the size in points. Later words are OR-ed into the
			/// style and unknown words are skipped; Regular adds nothing because its flag is zero.
			/// Text with fewer than two parts throws IndexOutOfRangeException.
			/// </summary>
			internal override Font Parse(string str)
			{
				string[] strs = str.Split(',');
				FontStyle style = FontStyle.Regular;
				for(int i = 2; i < strs.Length; ++i) {
					string val = strs[i].Trim().ToUpper();
					if(val == "BOLD") {
						style |= FontStyle.Bold;
					}
					else if(val == "REGULAR") {
						style |= FontStyle.Regular;
					}
					else if(val == "ITALIC") {
						style |= FontStyle.Italic;
					}
					else if(val == "UNDERLINE") {
						style |= FontStyle.Underline;
					}
					else if(val == "STRIKEOUT") {
						style |= FontStyle.Strikeout;
					}
				}
				return new Font(strs[0], float.Parse(strs[1], System.Globalization.CultureInfo.InvariantCulture), style);
			}
		}

		/// <summary>
		/// The Line and Order setters rebuild the whole LinePoint from the new part and the other
		/// current part, then assign it through Value, so changing one part also rewrites the
		/// attribute.
		/// </summary>
		internal class LinePointAttrBind : AttributeBind<LinePoint>
		{
			internal int Line { get { return val.Line; } set { Value = new LinePoint(value, Order); } }
			internal int Order { get { return val.Order; } set { Value = new LinePoint(Line, value); } }

			internal LinePointAttrBind(IAttributeBindOwner owner, string name)
				: base(owner, name)
			{
			}
			public override string ToString()
			{
				return string.Format("{0},{1}", val.Line, val.Order);
			}
			internal override LinePoint Parse(string str)
			{
				int line = 0;
				int order = 0;
				string[] s = str.Split(',');
				if(s.Length >= 1) {
					line = int.Parse(s[0]);
				}
				if(s.Length >= 2) {
					order = int.Parse(s[1]);
				}
				return new LinePoint(line, order);
			}
		}

		/// <summary>
		/// In this custom format, the slash and colon stand for the current culture's date and time
		/// separators. FF keeps at most hundredths of a second, so finer precision is lost on the
		/// round trip. Parsing uses the same culture as writing.
		/// </summary>
		internal class DateTimeAttrBind : AttributeBind<DateTime>
		{
			internal DateTimeAttrBind(IAttributeBindOwner owner, string name)
				: base(owner, name)
			{
			}
			public override string ToString()
			{
				return val.ToString("yyyy/MM/dd HH:mm:ss:FF");
			}
			internal override DateTime Parse(string str)
			{
				return DateTime.ParseExact(str, "yyyy/MM/dd HH:mm:ss:FF", null);
			}
		}

		internal class PointAttrBind : AttributeBind<Point>
		{
			internal PointAttrBind(IAttributeBindOwner owner, string name)
				: base(owner, name)
			{
			}
			public override string ToString()
			{
				return string.Format("{0},{1}", val.X, val.Y);
			}
			/// <summary>
			/// Text with fewer than two parts yields (0,0). "10,20" gives X 10 and Y 20, and extra
			/// parts are ignored.
			/// </summary>
			internal override Point Parse(string str)
			{
				string[] p = str.Split(',');
				if(p.Length < 2) {
					return new Point(0, 0);
				}
				return new Point(int.Parse(p[0]), int.Parse(p[1]));
			}
		}

		internal class SizeAttrBind : AttributeBind<Size>
		{
			internal SizeAttrBind(IAttributeBindOwner owner, string name)
				: base(owner, name)
			{
			}
			public override string ToString()
			{
				return string.Format("{0},{1}", val.Width, val.Height);
			}
			/// <summary>
			/// Same rule as PointAttrBind: fewer than two parts gives an empty size, otherwise
			/// width then height, as in "400,600".
			/// </summary>
			internal override Size Parse(string str)
			{
				string[] p = str.Split(',');
				if(p.Length < 2) {
					return new Size(0, 0);
				}
				return new Size(int.Parse(p[0]), int.Parse(p[1]));
			}
		}

		internal class CustomPenAttrBind : AttributeBind<CustomPen>
		{
			internal CustomPenAttrBind(IAttributeBindOwner owner, string name)
				: base(owner, name)
			{
			}

			/// <summary>
			/// The format is ARGB color, then width, then style name. The width uses the current
			/// culture, as does float.Parse in Parse.
			/// </summary>
			public override string ToString()
			{
				return string.Format("{0},{1},{2}", val.PenColor.ToArgb(), val.Width.ToString(), val.Style.ToString());
			}

			/// <summary>
			/// The number of parts decides how much is read. One part gives a solid pen of width 1
			/// in that color, and two parts add the width. Three or more also read the style name
			/// case-insensitively, with unknown names falling back to Solid; "-16777216,2,LongDash"
			/// gives a long-dash pen of width 2.
			/// </summary>
			internal override CustomPen Parse(string str)
			{
				string[] p = str.Split(',');
				if(p.Length == 0) {
					return new CustomPen(CustomPen.PenStyle.Solid, 1.0f, Color.LightGray);
				}
				if(p.Length == 1) {
					return new CustomPen(CustomPen.PenStyle.Solid, 1.0f, Color.FromArgb(int.Parse(p[0])));
				}
				if(p.Length == 2) {
					return new CustomPen(CustomPen.PenStyle.Solid, float.Parse(p[1]), Color.FromArgb(int.Parse(p[0])));
				}
				CustomPen.PenStyle style;
				if(p[2].ToUpper() == "DOT") {
					style = CustomPen.PenStyle.Dot;
				}
				else if(p[2].ToUpper() == "DASH") {
					style = CustomPen.PenStyle.Dash;
				}
				else if(p[2].ToUpper() == "LONGDASH") {
					style = CustomPen.PenStyle.LongDash;
				}
				else if(p[2].ToUpper() == "LONGDASH2") {
					style = CustomPen.PenStyle.LongDash2;
				}
				else if(p[2].ToUpper() == "DUAL") {
					style = CustomPen.PenStyle.Dual;
				}
				else {
					style = CustomPen.PenStyle.Solid;
				}
				return new CustomPen(style, float.Parse(p[1]), Color.FromArgb(int.Parse(p[0])));
			}
		}

		#endregion

		#region FileHistory

		/// <summary>
		/// One file's viewing state (path, anchor, encoding and last update time), bound to an
		/// element under the history node. The path is set only at construction. The object is
		/// either built from an existing element, whose attributes it reads, or built from a path
		/// and left detached until SetLastest attaches a new element.
		/// </summary>
		public class FileHistory : IAttributeBindOwner, IDisposable
		{
			AttributeBind<string> path = null;
			LinePointAttrBind anchor = null;
			IntAttrBind encoding = null;
			DateTimeAttrBind updateTime = null;

			XmlNode node = null;

			public string Name { get { return System.IO.Path.GetFileName(Path); } }
			public string Path { get { return path.Value; } }
			public LinePoint Anchor { get { return anchor.Value; } set { anchor.Value = value; } }
			public int Encoding { get { return encoding.Value; } set { encoding.Value = value; } }
			public DateTime UpdateTime { get { return updateTime.Value; } set { updateTime.Value = value; } }

			/// <summary>
			/// Detaching the previous element from its parent removes this entry from the document,
			/// and Dispose relies on this by assigning null. The binders must already exist,
			/// because each one is resynchronized with the new element.
			/// </summary>
			internal XmlNode Node
			{
				get { return node; }
				set
				{
					if(node != null) {
						if(node.ParentNode != null) {
							node.ParentNode.RemoveChild(node);
						}
					}
					node = value;
					path.NodeUpdated();
					anchor.NodeUpdated();
					encoding.NodeUpdated();
					updateTime.NodeUpdated();
				}
			}

			/// <summary>
			/// Only the path gets a value here. Anchor, encoding and update time keep their type
			/// defaults until they are set or written out when Node is attached.
			/// </summary>
			public FileHistory(string path)
			{
				this.path = new StringAttrBind(this, AttributePath);
				anchor = new LinePointAttrBind(this, AttributeAnchor);
				encoding = new IntAttrBind(this, AttributeEncoding);
				updateTime = new DateTimeAttrBind(this, AttributeUpdate);
				this.path.Value = path;
			}

			/// <summary>
			/// The binders are created while node is still null, so nothing is read until Node is
			/// assigned. At that point existing attributes are parsed and missing ones are written
			/// from the defaults.
			/// </summary>
			public FileHistory(XmlNode node)
			{
				path = new StringAttrBind(this, AttributePath);
				anchor = new LinePointAttrBind(this, AttributeAnchor);
				encoding = new IntAttrBind(this, AttributeEncoding);
				updateTime = new DateTimeAttrBind(this, AttributeUpdate);
				Node = node;
			}


			public XmlDocument Document { get { return (Node == null ? null : Node.OwnerDocument); } }
			XmlNode IAttributeBindOwner.Node { get { return node; } }

			#region IDisposable Members

			/// <summary>
			/// Assigning null to Node first removes the element from the document. The binders are
			/// then disposed and dropped.
			/// </summary>
			public void Dispose()
			{
				Node = null;
				path.Dispose();
				path = null;
				anchor.Dispose();
				anchor = null;
				encoding.Dispose();
				encoding = null;
				updateTime.Dispose();
				updateTime = null;
			}

			#endregion
		}

		#endregion

		#region Bookmark

		/// <summary>
		/// A saved position in a file, bound to an entry element under the bookmark node. The
		/// SortedSet that holds bookmarks treats two with the same path and anchor as one, whatever
		/// their encodings.
		/// </summary>
		public class Bookmark : IComparable<Bookmark>, IAttributeBindOwner, IDisposable
		{
			private StringAttrBind path = null;
			private LinePointAttrBind anchor = null;
			private IntAttrBind encoding = null;

			private XmlNode node = null;

			public string Name { get { return System.IO.Path.GetFileName(Path); } }
			public string Path { get { return path.Value; } }
			public LinePoint Anchor { get { return anchor.Value; } set { anchor.Value = value; } }
			public int Encoding { get { return encoding.Value; } set { encoding.Value = value; } }

			internal XmlNode Node
			{
				get { return node; }
				set
				{
					if(node != null) {
						if(node.ParentNode != null) {
							node.ParentNode.RemoveChild(node);
						}
					}
					node = value;
					path.NodeUpdated();
					anchor.NodeUpdated();
					encoding.NodeUpdated();
				}
			}

			/// <summary>
			/// Builds a detached bookmark. The values live only in the binders until AddBookmark
			/// assigns an element and NodeUpdated writes all three attributes.
			/// </summary>
			public Bookmark(string path, LinePoint anchor, int encoding)
			{
				this.path = new StringAttrBind(this, AttributePath);
				this.path.Value = path;
				this.anchor = new LinePointAttrBind(this, AttributeAnchor);
				this.anchor.Value = anchor;
				this.encoding = new IntAttrBind(this, AttributeEncoding);
				this.encoding.Value = encoding;
			}

			public Bookmark(XmlNode node)
			{
				path = new StringAttrBind(this, AttributePath);
				anchor = new LinePointAttrBind(this, AttributeAnchor);
				encoding = new IntAttrBind(this, AttributeEncoding);
				Node = node;
			}

			/// <summary>
			/// string.CompareTo is culture-sensitive, so paths sort in culture order; the anchor
			/// decides only when the paths are equal.
			/// </summary>
			public int CompareTo(Bookmark other)
			{
				int rslt = path.Value.CompareTo(other.path.Value);
				if(rslt != 0) {
					return rslt;
				}
				return anchor.Value.CompareTo(other.anchor.Value);
			}

			public XmlDocument Document { get { return (Node == null ? null : Node.OwnerDocument); } }
			XmlNode IAttributeBindOwner.Node { get { return node; } }

			#region IDisposable Members

			public void Dispose()
			{
				Node = null;
				path.Dispose();
				path = null;
				anchor.Dispose();
				anchor = null;
				encoding.Dispose();
				encoding = null;
			}

			#endregion
		}

		#endregion

		#region Global

		/// <summary>
		/// Viewer-wide appearance and window settings, bound to the global element. Load attaches
		/// the instance that Default created to the loaded element, so attributes missing from the
		/// file receive the defaults from the parameterless constructor.
		/// </summary>
		public class Global : IAttributeBindOwner, IDisposable
		{
			IntAttrBind defaultEncoding = null;
			ColorAttrBind foreColor = null;
			ColorAttrBind backColor = null;
			ColorAttrBind highlightColor = null;
			FontAttrBind font = null;

			PointAttrBind viewerPoint = null;
			SizeAttrBind viewerSize = null;

			FloatAttrBind lineGap = null;
			BoolAttrBind guideline = null;
			CustomPenAttrBind guidelineStyle = null;

			XmlNode node = null;

			public int DefaultEncoding
			{
				get { return defaultEncoding.Value; }
				set { defaultEncoding.Value = value; }
			}
			public Color ForeColor
			{
				get { return foreColor.Value; }
				set { foreColor.Value = value; }
			}
			public Color BackColor
			{
				get { return backColor.Value; }
				set { backColor.Value = value; }
			}
			public Color HighlightColor
			{
				get { return highlightColor.Value; }
				set { highlightColor.Value = value; }
			}

			public Font FontText
			{
				get { return font.Value; }
				set { font.Value = value; }
			}

			public Point ViewerPos
			{
				get { return viewerPoint.Value; }
				set { viewerPoint.Value = value; }
			}

			public Size ViewerSize
			{
				get { return viewerSize.Value; }
				set { viewerSize.Value = value; }
			}

			public float LineGap
			{
				get { return lineGap.Value; }
				set { lineGap.Value = value; }
			}
			public bool Guideline
			{
				get { return guideline.Value; }
				set { guideline.Value = value; }
			}
			public CustomPen GuidelineStyle
			{
				get { return guidelineStyle.Value; }
				set { guidelineStyle.Value = value; }
			}

			/// <summary>
			/// Same detach-then-resync sequence as FileHistory.Node, applied to every global
			/// binder.
			/// </summary>
			internal XmlNode Node
			{
				get { return node; }
				set
				{
					if(node != null) {
						if(node.ParentNode != null) {
							node.ParentNode.RemoveChild(node);
						}
					}
					node = value;

					defaultEncoding.NodeUpdated();
					foreColor.NodeUpdated();
					backColor.NodeUpdated();
					highlightColor.NodeUpdated();
					font.NodeUpdated();
					viewerPoint.NodeUpdated();
					viewerSize.NodeUpdated();
					lineGap.NodeUpdated();
					guideline.NodeUpdated();
					guidelineStyle.NodeUpdated();
				}
			}

			/// <summary>
			/// Each binder gets its default while detached. Default then attaches this object to a
			/// fresh global element, and NodeUpdated writes every default into it. The window is
			/// 400 by 600, the line gap is 5, and the guideline is on.
			/// </summary>
			public Global()
			{
				defaultEncoding = new IntAttrBind(this, AttributeDefaultEncoding);
				defaultEncoding.Value = Encoding.Default.CodePage;
				foreColor = new ColorAttrBind(this, AttributeForeColor);
				foreColor.Value = Color.FromArgb(0xFF, 0x42, 0x3A, 0x74);
				backColor = new ColorAttrBind(this, AttributeBackColor);
				backColor.Value = Color.FromArgb(0xFF, 0xFE, 0xF8, 0xEF);
				highlightColor = new ColorAttrBind(this, AttributeHighlightColor);
				highlightColor.Value = Color.LightGoldenrodYellow;
				font = new FontAttrBind(this, AttributeFont);
				font.Value = SystemFonts.DialogFont;
				viewerPoint = new PointAttrBind(this, AttributeViewerPosition);
				viewerPoint.Value = new Point(0, 0);
				viewerSize = new SizeAttrBind(this, AttributeViewerSize);
				viewerSize.Value = new Size(400, 600);

				lineGap = new FloatAttrBind(this, AttributeLineGap);
				lineGap.Value = 5.0f;
				guideline = new BoolAttrBind(this, AttributeGuideline);
				guideline.Value = true;
				guidelineStyle = new CustomPenAttrBind(this, AttributeGuidelineStyle);
				guidelineStyle.Value = new CustomPen(CustomPen.PenStyle.LongDash, 2.0f, Color.SkyBlue);
			}

			/// <summary>
			/// Binders start at their type defaults here, so any attribute the element lacks is
			/// written from those, not from the parameterless constructor's defaults.
			/// </summary>
			public Global(XmlNode node)
			{
				defaultEncoding = new IntAttrBind(this, AttributeDefaultEncoding);
				foreColor = new ColorAttrBind(this, AttributeForeColor);
				backColor = new ColorAttrBind(this, AttributeBackColor);
				highlightColor = new ColorAttrBind(this, AttributeHighlightColor);
				font = new FontAttrBind(this, AttributeFont);
				viewerPoint = new PointAttrBind(this, AttributeViewerPosition);
				viewerSize = new SizeAttrBind(this, AttributeViewerSize);

				lineGap = new FloatAttrBind(this, AttributeLineGap);
				guideline = new BoolAttrBind(this, AttributeGuideline);
				guidelineStyle = new CustomPenAttrBind(this, AttributeGuidelineStyle);

				Node = node;
			}

			public XmlDocument Document { get { return (Node == null ? null : Node.OwnerDocument); } }
			XmlNode IAttributeBindOwner.Node { get { return node; } }

			#region IDisposable Members

			public void Dispose()
			{
				Node = null;
				defaultEncoding.Dispose();
				defaultEncoding = null;
				foreColor.Dispose();
				foreColor = null;
				backColor.Dispose();
				backColor = null;
				highlightColor.Dispose();
				highlightColor = null;
				font.Dispose();
				font = null;
				viewerPoint.Dispose();
				viewerPoint = null;
				viewerSize.Dispose();
				viewerSize = null;
				lineGap.Dispose();
				lineGap = null;
				guideline.Dispose();
				guideline = null;
				guidelineStyle.Dispose();
				guidelineStyle = null;
			}

			#endregion
		}
		#endregion

		///////////////////////////////
		// binder access
		public Global GlobalSetting
		{
			get;
			private set;
		}

		/// <summary>
		/// Keyed by the exact path string, so paths that differ only in letter case are separate
		/// entries.
		/// </summary>
		public Dictionary<string, FileHistory> FileHistories
		{
			get;
			private set;
		}
		/// <summary>
		/// Ordered by Bookmark.CompareTo, which also decides what counts as a duplicate.
		/// </summary>
		public SortedSet<Bookmark> Bookmarks
		{
			get;
			private set;
		}

		/// <summary>
		/// Creates the root element on first access when the document has none.
		/// </summary>
		private XmlNode RootNode
		{
			get
			{
				if(Setting == null) {
					return null;
				}
				if(Setting[TagRoot] == null) {
					Setting.AppendChild(Setting.CreateNode(XmlNodeType.Element, TagRoot, null));
				}
				return Setting[TagRoot];
			}
		}
		/// <summary>
		/// Each of these creates its element under root on demand, so merely reading HistoryNode or
		/// BookmarkNode can add an empty element to the document.
		/// </summary>
		private XmlNode GlobalNode { get { return SafeNode(RootNode, TagGlobal); } }
		private XmlNode HistoryNode { get { return SafeNode(RootNode, TagHistory); } }
		private XmlNode BookmarkNode { get { return SafeNode(RootNode, TagBookmark); } }






		////////////////////////////////
		// methods
		////////////////////////////////
		public ViewerSetting(string settingFile)
		{
			// Default runs before Load, so a missing or unreadable file still leaves a complete
			// in-memory document with default settings.
			this.SettingFile = settingFile;
			Default();
			Load();
		}

		/// <summary>
		/// Replaces the document and collections with empty ones and attaches a new default Global,
		/// which creates the root and global elements and writes the default attributes. bDirty is
		/// cleared, so autosave does not write these defaults until something calls Dirty.
		/// </summary>
		public void Default()
		{
			bDirty = false;
			FileHistories = new Dictionary<string, FileHistory>();
			Bookmarks = new SortedSet<Bookmark>();
			Setting = new XmlDocument();
			GlobalSetting = new Global();
			GlobalSetting.Node = GlobalNode;
		}

		/// <summary>
		/// If opening or parsing the file fails, the method returns early and keeps the state
		/// Default left. Otherwise the loaded document replaces Setting, and global settings,
		/// history and bookmarks are rebuilt from it in that order. Exceptions from attribute
		/// parsing or duplicate history paths are not caught here.
		/// </summary>
		public void Load()
		{
			FileStream fs = null;
			XmlDocument doc = null;
			try {
				fs = File.Open(SettingFile,
					FileMode.Open, FileAccess.Read);
				using(fs) {
					doc = new XmlDocument();
					// With no resolver, external DTDs and entities referenced by the file are not
					// fetched.
					doc.XmlResolver = null;
					doc.Load(fs);
					fs.Close();
				}
			}
			catch {
				if(fs != null) {
					fs.Close();
					fs.Dispose();
				}
				return;
			}

			///////////////////////////////
			// global setting
			Setting = doc;
			// Attaching the existing GlobalSetting to the loaded element detaches its old element
			// from the default document and fills any attributes the file lacks with the current
			// values.
			if(doc[TagRoot] != null && doc[TagRoot][TagGlobal] != null) {
				XmlNode node = doc[TagRoot][TagGlobal];
				GlobalSetting.Node = node;
			}
			else {
				// Without a global element, Default replaces Setting with a new empty document.
				// The history and bookmark sections below then read from that new document.
				Default();
			}

			///////////////////////////////
			// history setting
			XmlNode histNode = HistoryNode;
			if(histNode != null) {
				string last = "";
				if(histNode.Attributes[AttributeLastest] != null) {
					last = histNode.Attributes[AttributeLastest].Value;
				}

				if(histNode.ChildNodes != null) {
					// Built in a local dictionary and assigned only after the loop. A second
					// element whose path was already seen makes Dictionary.Add throw
					// ArgumentException.
					Dictionary<string, FileHistory> hist = new Dictionary<string, FileHistory>();
					foreach(XmlNode ch in histNode.ChildNodes) {
						if(ch.Name != TagFile && ch.Name != TagEntry) {
							continue;
						}
						FileHistory fh = new FileHistory(ch);
						hist.Add(fh.Path, fh);
						// lastFile becomes the entry that matches the last attribute; with no
						// match, it keeps its previous value.
						if(fh.Path == last) {
							lastFile = fh;
						}
					}

					FileHistories = hist;
				}
				else {
					FileHistories = new Dictionary<string, FileHistory>();
				}
			}
			else {
				FileHistories = new Dictionary<string, FileHistory>();
			}

			///////////////////////////////
			// bookmark
			{
				XmlNode bNode = BookmarkNode;
				if(bNode != null && bNode.ChildNodes != null) {
					// Add returns false for an entry with the same path and anchor as one already
					// in the set. Only the first stays in the collection, while the later entry's
					// element stays in the document.
					SortedSet<Bookmark> bookmarks = new SortedSet<Bookmark>();
					foreach(XmlNode ch in bNode.ChildNodes) {
						if(ch.Name != TagEntry) {
							continue;
						}
						Bookmark bm = new Bookmark(ch);
						bookmarks.Add(bm);
					}
					Bookmarks = bookmarks;
				}
			}
		}

		/// <summary>
		/// Serializes the whole document and truncates any existing file. It runs under the same
		/// lock as Dirty and the autosave check, so a Dirty call made during a save waits and is
		/// not lost. bDirty is cleared only on success, but lastSave advances either way.
		/// </summary>
		public void Save()
		{
			lock(this) {
				if(SettingFile == null) {
					return;
				}
				FileStream fs = null;
				try {
					fs = File.Open(SettingFile,
						FileMode.Create, FileAccess.Write);
					using(fs) {
						Setting.Save(fs);
						// Flush(true) also asks the operating system to write its buffers to disk
						// before the file closes.
						fs.Flush(true);
						fs.Close();
					}
					bDirty = false;
				}
				catch {
					// The using block has already closed the stream; the setting stays dirty.
					if(fs != null) {
						fs.Close();
						fs.Dispose();
					}
				}
				lastSave = DateTime.Now;
			}
		}

		/// <summary>
		/// Records path as the most recently opened file: it writes the last attribute, finds or
		/// creates the history entry and stamps it with the current time. A null or empty path only
		/// clears the last file.
		/// </summary>
		public void SetLastest(string path)
		{
			if(FileHistories == null) {
				FileHistories = new Dictionary<string, FileHistory>();
			}

			if(path == null || path.Length == 0) {
				lastFile = null;
				SafeAttr(HistoryNode, AttributeLastest).Value = "";
				Dirty();
				return;
			}

			XmlNode node = HistoryNode;
			SafeAttr(node, AttributeLastest).Value = path;

			FileHistory hist = null;
			if(lastFile != null && path == lastFile.Path) {
				hist = lastFile;
			}
			else {
				if(FileHistories.ContainsKey(path)) {
					hist = FileHistories[path];
				}
				else {
					hist = new FileHistory(path);
					hist.Node = Setting.CreateNode(XmlNodeType.Element, TagEntry, null);
					node.AppendChild(hist.Node);

					hist.Anchor = new LinePoint(0, 0);
					FileHistories[path] = hist;
				}
				lastFile = hist;
			}

			hist.UpdateTime = DateTime.Now;
			Dirty();
		}

		/// <summary>
		/// Returns null when the path is unknown. A null path that gets past the lastFile check
		/// makes ContainsKey throw ArgumentNullException.
		/// </summary>
		public FileHistory GetHistory(string path)
		{
			if(FileHistories == null) {
				return null;
			}
			if(lastFile != null && path == lastFile.Path) {
				return lastFile;
			}
			if(FileHistories.ContainsKey(path)) {
				return FileHistories[path];
			}
			return null;
		}

		public FileHistory GetLast()
		{
			return lastFile;
		}

		public void ClearHistory()
		{
			// Each Dispose removes its own element. RemoveAll then also drops the history node's
			// attributes, including last, and the node is detached from root; HistoryNode
			// recreates an empty element the next time it is read.
			foreach(FileHistory fs in FileHistories.Values) {
				fs.Dispose();
			}
			FileHistories.Clear();
			FileHistories = new Dictionary<string, FileHistory>();
			HistoryNode.RemoveAll();
			RootNode.RemoveChild(HistoryNode);
			lastFile = null;
			Dirty();
		}

		/// <summary>
		/// Disposing the entry removes its element from the document. A path not in FileHistories
		/// throws KeyNotFoundException before the dictionary changes.
		/// </summary>
		public void DeleteHistory(string path)
		{
			if(lastFile != null && lastFile.Path == path) {
				lastFile = null;
			}
			FileHistories[path].Dispose();
			FileHistories.Remove(path);
			Dirty();
		}

		/// <summary>
		/// Same sequence as ClearHistory, applied to the bookmark node.
		/// </summary>
		public void ClearBookmark()
		{
			foreach(var bm in Bookmarks) {
				bm.Dispose();
			}
			Bookmarks.Clear();
			Bookmarks = new SortedSet<Bookmark>();
			BookmarkNode.RemoveAll();
			RootNode.RemoveChild(BookmarkNode);
			Dirty();
		}

		/// <summary>
		/// First throws InvalidOperationException when no bookmark matches; finding the bookmark is
		/// a linear scan.
		/// </summary>
		public void DeleteBookmark(string path, LinePoint anchor)
		{
			Bookmark bm = Bookmarks.First(x => (x.Path == path && x.Anchor == anchor));
			Bookmarks.Remove(bm);
			bm.Dispose();
			Dirty();
		}

		/// <summary>
		/// Remove finds the set member by CompareTo, while Dispose acts on the instance passed in,
		/// detaching its element whether or not it was in the set.
		/// </summary>
		public void DeleteBookmark(Bookmark bm)
		{
			Bookmarks.Remove(bm);
			bm.Dispose();
			Dirty();
		}

		public void AddBookmark(string path, LinePoint anchor, int encoding)
		{
			Bookmark bm = new Bookmark(path, anchor, encoding);
			// The element is appended and attached before the set check, because attaching writes
			// the path, anchor and encoding attributes into it.
			XmlNode n = BookmarkNode.AppendChild(Setting.CreateNode(XmlNodeType.Element, TagEntry, null));
			bm.Node = n;

			// A bookmark already in the set is not added again, and its new element is detached.
			if(!Bookmarks.Add(bm)) {
				bm.Dispose();
			}
			Dirty();
		}

		public LinePoint[] GetBookmarksInFile(string path)
		{
			LinkedBlockList<LinePoint> bms = new LinkedBlockList<LinePoint>(16);
			// The set is ordered by path first, so the anchors of one file come out already sorted
			// by LinePoint.CompareTo.
			IEnumerable<Bookmark> results = Bookmarks.Where(x => x.Path == path);
			foreach(var bm in results) {
				bms.Add(bm.Anchor);
			}
			return Enumerable.ToArray(bms);
		}


		#region AutoSave
		/// <summary>
		/// Each call restarts the ten-second quiet period the autosave thread waits for.
		/// </summary>
		public void Dirty()
		{
			lock(this) {
				bDirty = true;
				dirtyTime = DateTime.Now;
			}
		}

		/// <summary>
		/// Starts at most one thread; a call while one exists does nothing. The new thread is a
		/// foreground thread by default, so it keeps the process alive until EndAutoSave stops it.
		/// </summary>
		public void StartAutoSave()
		{
			lock(this) {
				if(threadAutoSave != null) return;
				bShutdown = false;
				threadAutoSave = new Thread(new ThreadStart(AutoSaveThread));
				threadAutoSave.Start();
			}
		}

		/// <summary>
		/// Only sets the shutdown flag and yields; it does not wait for the thread. The thread sees
		/// the flag at its next poll and exits without a final save, so unsaved changes need an
		/// explicit Save.
		/// </summary>
		public void EndAutoSave()
		{
			if(threadAutoSave != null && threadAutoSave.IsAlive) {
				lock(this) {
					bShutdown = true;
				}
				Thread.Yield();
			}
		}

		/// <summary>
		/// Polls every 100 ms and saves when the settings are dirty and either ten seconds have
		/// passed since the latest Dirty or five minutes since the latest save. For example,
		/// changes made every five seconds never reach the quiet period, but they are still saved
		/// once five minutes have passed since lastSave.
		/// </summary>
		private void AutoSaveThread()
		{
			TimeSpan quietTime = new TimeSpan(0, 0, 10);
			TimeSpan maxUnsaved = new TimeSpan(0, 5, 0);

			while(true) {
				Thread.Sleep(100);

				bool bSave = false;
				lock(this) {
					if(bShutdown) break;
					if(bDirty) {
						TimeSpan d = DateTime.Now - dirtyTime;
						if(d > quietTime) bSave = true;

						d = DateTime.Now - lastSave;
						if(d > maxUnsaved) bSave = true;
					}
				}
				// Save is called outside the lock block and takes the same lock itself, so a Dirty
				// in between is either saved or left dirty for the next poll.
				if(bSave) {
					Save();
				}
			}
			// Clearing the field lets StartAutoSave create a new thread after this one ends.
			lock(this) {
				threadAutoSave = null;
			}
		}
		#endregion
	}
}
