namespace Tortaria.ViewModels
{
  using System;
  using Microsoft.FSharp.Core;

  /// <summary>A colour as alpha, red, green, blue bytes; compared by value.</summary>
  [Serializable]
  public struct ARGB : IEquatable<ARGB>
  {
    public byte A;
    public byte R;
    public byte G;
    public byte B;

    public ARGB(byte a, byte r, byte g, byte b)
    {
      A = a; R = r; G = g; B = b;
    }

    public static ARGB SolidBlack { get { return new ARGB(255, 0, 0, 0); } }

    public bool Equals(ARGB other) { return A == other.A && R == other.R && G == other.G && B == other.B; }
    public override bool Equals(object obj) { return obj is ARGB && Equals((ARGB)obj); }
    public override int GetHashCode() { return (A << 24) | (R << 16) | (G << 8) | B; }
  }

  /// <summary>Space around an element, per side.</summary>
  [Serializable]
  public struct Padding
  {
    public double Left;
    public double Top;
    public double Right;
    public double Bottom;

    public Padding(double uniform) : this(uniform, uniform, uniform, uniform) { }

    public Padding(double left, double top, double right, double bottom)
    {
      Left = left; Top = top; Right = right; Bottom = bottom;
    }

    public static Padding empty { get { return new Padding(0.0); } }
  }

  /// <summary>A brush made by the view's DrawCanvas (GetSolidBrush); opaque to view models.</summary>
  [Serializable]
  [AbstractClass, AllowNullLiteral, CompilationMapping(SourceConstructFlags.ObjectType)]
  public abstract class DrawBrush
  {
  }
}
