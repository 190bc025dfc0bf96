using System;

namespace TextViewer
{
	/// <summary>
	/// A place in the text: the line index and the character order inside that line. Places are
	/// ordered by line, then by order.
	/// </summary>
	public struct LinePoint : IComparable<LinePoint>
	{
		public int Line;
		public int Order;

		public LinePoint(int line, int order)
		{
			Line = line;
			Order = order;
		}

		public int CompareTo(LinePoint other)
		{
			if (Line != other.Line)
				return Line.CompareTo(other.Line);
			return Order.CompareTo(other.Order);
		}

		public static bool operator ==(LinePoint a, LinePoint b) { return a.CompareTo(b) == 0; }
		public static bool operator !=(LinePoint a, LinePoint b) { return a.CompareTo(b) != 0; }
		public static bool operator <(LinePoint a, LinePoint b) { return a.CompareTo(b) < 0; }
		public static bool operator <=(LinePoint a, LinePoint b) { return a.CompareTo(b) <= 0; }
		public static bool operator >(LinePoint a, LinePoint b) { return a.CompareTo(b) > 0; }
		public static bool operator >=(LinePoint a, LinePoint b) { return a.CompareTo(b) >= 0; }

		public override bool Equals(object obj)
		{
			return obj is LinePoint && this == (LinePoint)obj;
		}

		public override int GetHashCode()
		{
			return Line * 397 ^ Order;
		}
	}
}
