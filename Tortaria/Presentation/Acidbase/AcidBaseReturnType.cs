/*
 * Holds a result that is one of three cases: an Acid carrying a double, a Base carrying a double,
 * or a Cancel with no data. Callers build values through NewAcid, NewBase and the shared Cancel
 * property, then branch on IsAcid, IsBase, IsCancel or Tag and read the double from the Item
 * property of the matching nested class. Equality, hashing and ordering first reduce each value to
 * a case number (Acid 0, Base 1, Cancel 2) and compare the stored double only when both sides
 * share a case. Every Cancel value handed out by the Cancel property is one shared instance held
 * in a static field.
 */
namespace Tortaria.Presentation.Acidbase
{
    /// <summary>
    /// The constructor is internal, so code outside this assembly cannot add subclasses. Every
    /// member below recognises three cases: the nested Acid, Base and _Cancel classes. Any other
    /// subclass would be treated as case 0 by the tag checks and then fall through to the data-free
    /// branches.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    public abstract class AcidBaseReturnType : global::System.IEquatable<global::Tortaria.Presentation.Acidbase.AcidBaseReturnType>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::Tortaria.Presentation.Acidbase.AcidBaseReturnType>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly global::Tortaria.Presentation.Acidbase.AcidBaseReturnType _unique_Cancel = new global::Tortaria.Presentation.Acidbase.AcidBaseReturnType._Cancel();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal AcidBaseReturnType() { }
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
        public static global::Tortaria.Presentation.Acidbase.AcidBaseReturnType NewAcid(double item)
        {
          return new global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Acid(item);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsAcid
        {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Acid;
          }
        }
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
        public static global::Tortaria.Presentation.Acidbase.AcidBaseReturnType NewBase(double item)
        {
          return new global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base(item);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsBase
        {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base;
          }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public static global::Tortaria.Presentation.Acidbase.AcidBaseReturnType Cancel
        {
          [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
          get
          {
            return global::Tortaria.Presentation.Acidbase.AcidBaseReturnType._unique_Cancel;
          }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsCancel
        {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType._Cancel;
          }
        }
        /// <summary>
        /// Checks Cancel first, then Base, and treats anything else as 0. For example
        /// NewBase(7.0).Tag is 1 and Cancel.Tag is 2. The comparison and equality methods repeat
        /// this same mapping inline.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public int Tag
        {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            if (this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType._Cancel) { return 2; }
            else if (this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base) { return 1; }
            else { return 0; }
          }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Runtime.CompilerServices.SpecialName]
        internal object __DebugDisplay()
        {
          return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Tortaria.Presentation.Acidbase.AcidBaseReturnType, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
        }
        /// <summary>
        /// Orders by case first and then by the stored double. For example NewAcid(5.0) against
        /// NewBase(1.0) has tags 0 and 1, so the result is negative regardless of the numbers.
        /// NewAcid(2.0) against NewAcid(3.0) returns -1. A null argument sorts before any value, so
        /// the result is 1.
        /// </summary>
        public int CompareTo(global::Tortaria.Presentation.Acidbase.AcidBaseReturnType obj)
        {
          if (this != null) {
          if (obj != null) {
            int tagLocal;
            int tagObj;
            if (this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType._Cancel) { tagLocal = 2; }
            else if (this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base) { tagLocal = 1; }
            else { tagLocal = 0; }
            if (obj is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType._Cancel) { tagObj = 2; }
            else if (obj is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base) { tagObj = 1; }
            else { tagObj = 0; }
            // When the cases differ, the result is the raw tag difference, not a clamped -1 or 1.
            // Cancel against Acid gives 2 - 0 = 2, so callers should test only the sign.
            if (tagLocal == tagObj) {
              if (this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Acid) {
                var x = (global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Acid)((object)this);
                var y = (global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Acid)obj;
                var comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                double d1 = x.item;
                double d2 = y.item;
                // If none of the three tests holds, at least one double is NaN. The decision then
                // goes to the F# generic comparison with the F# GenericComparer, so the NaN
                // ordering rule comes from that library.
                if (d1 < d2) return -1;
                else if (d1 > d2) return 1;
                else if (d1 == d2) return 0;
                else return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, d1, d2);
              }
              if (this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base) {
                var x = (global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base)((object)this);
                var y = (global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base)obj;
                var comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                double d1 = x.item;
                double d2 = y.item;
                if (d1 < d2) return -1;
                else if (d1 > d2) return 1;
                else if (d1 == d2) return 0;
                else return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, d1, d2);
              }
              // Reached only for Cancel, which carries no data, so two Cancel values are always
              // equal in order.
              return 0;
            }
            else
              return tagLocal - tagObj;
          }
          else
            return 1;
          }
          else if (obj != null) {return -1;} else {return 0;}
        }
        public int CompareTo(object obj) {
            // The cast throws InvalidCastException for an argument of any other type. A null
            // argument casts to null and yields 1.
            return CompareTo((global::Tortaria.Presentation.Acidbase.AcidBaseReturnType)obj);
        }
        /// <summary>
        /// Uses the same case-then-value order as the typed CompareTo. The supplied comparer is
        /// consulted only in the NaN fallback for Acid and Base. An argument of another type makes
        /// the first cast throw before anything is compared.
        /// </summary>
        public int CompareTo(object obj, global::System.Collections.IComparer comp)
        {
          var _unique_obj = (global::Tortaria.Presentation.Acidbase.AcidBaseReturnType)obj;
          if (this != null) {
          if ((global::Tortaria.Presentation.Acidbase.AcidBaseReturnType)obj != null) {
            int tagLocal;
            int tagObj;
            if (this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType._Cancel) { tagLocal = 2; }
            else if (this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base) { tagLocal = 1; }
            else { tagLocal = 0; }
            if (_unique_obj is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType._Cancel) { tagObj = 2; }
            else if (_unique_obj is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base) { tagObj = 1; }
            else { tagObj = 0; }
            if (tagLocal == tagObj) {
              if (this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Acid) {
                var x = (global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Acid)((object)this);
                var y = (global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Acid)_unique_obj;
                var comparer = comp;
                double d1 = x.item;
                double d2 = y.item;
                if (d1 < d2) return -1;
                else if (d1 > d2) return 1;
                else if (d1 == d2) return 0;
                else return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comparer, d1, d2);
              }
              if (this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base) {
                var x = (global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base)((object)this);
                var y = (global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base)_unique_obj;
                var comparer = comp;
                double d1 = x.item;
                double d2 = y.item;
                if (d1 < d2) return -1;
                else if (d1 > d2) return 1;
                else if (d1 == d2) return 0;
                else return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comparer, d1, d2);
              }
              return 0;
            }
            else
              return tagLocal - tagObj;
          }
          else
            return 1;
          }
          else if ((global::Tortaria.Presentation.Acidbase.AcidBaseReturnType)obj != null) {return -1;} else {return 0;}
        }
        /// <summary>
        /// Mixes the case seed into the hash of the double so that equal numbers in different cases
        /// usually hash apart. For Acid the seed is 0, so the shift term is 0 and the result is
        /// -1640531527 plus the item hash. For Base the seed is 1, giving (1&lt;&lt;6)+(1&gt;&gt;2)
        /// = 64 extra. Cancel always hashes to 2. The arithmetic is unchecked, so overflow wraps
        /// instead of throwing.
        /// </summary>
        public int GetHashCode(global::System.Collections.IEqualityComparer comp)
        {
          if (this != null) {
          int hashLocal = 0;
          if (this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Acid) {
            var _unique_AcidLocal = (global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Acid)((object)this);
            hashLocal = 0;
            hashLocal = unchecked(-1640531527+global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _unique_AcidLocal.item)+((hashLocal<<6)+(hashLocal>>2))); return hashLocal;
          }
          else if (this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base) {
            var _unique_BaseLocal = (global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base)((object)this);
            hashLocal = 1;
            hashLocal = unchecked(-1640531527+global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _unique_BaseLocal.item)+((hashLocal<<6)+(hashLocal>>2))); return hashLocal;
          }
          else if (this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType._Cancel) {
            var _unique__CancelLocal = (global::Tortaria.Presentation.Acidbase.AcidBaseReturnType._Cancel)((object)this);
            hashLocal = 2; return hashLocal;
          }
          else return 0;
          }
          else {return 0;}
        }
        public sealed override int GetHashCode() {
            // Sealed so that subclasses cannot break the match between this hash and the sealed
            // Equals(object). It delegates to the comparer-taking overload with the F#
            // GenericEqualityComparer.
            return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Requires both the same case and the same double. An argument that is null or of another
        /// type gives false through the as-cast. Items here are tested with ==, so two NaN items
        /// are unequal under this overload, whereas the typed Equals treats them as equal.
        /// </summary>
        public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
        {
          if (this != null) {
          {var _unique_obj = obj as global::Tortaria.Presentation.Acidbase.AcidBaseReturnType;
          if (_unique_obj != null) {
            var obj2 = (global::Tortaria.Presentation.Acidbase.AcidBaseReturnType)_unique_obj;
            int tagLocal;
            int tagObj;
            if (this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType._Cancel) { tagLocal = 2; }
            else if (this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base) { tagLocal = 1; }
            else { tagLocal = 0; }
            if (obj2 is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType._Cancel) { tagObj = 2; }
            else if (obj2 is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base) { tagObj = 1; }
            else { tagObj = 0; }
            if (tagLocal == tagObj) {
              if (this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Acid) {
                var _unique_AcidLocal = (global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Acid)((object)this);
                var _unique_objLocalAcid = (global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Acid)obj2;
                return _unique_AcidLocal.item == _unique_objLocalAcid.item;
              }
              else if (this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base) {
                var _unique_BaseLocal = (global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base)((object)this);
                var _unique_objLocalBase = (global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base)obj2;
                return _unique_BaseLocal.item == _unique_objLocalBase.item;
              }
              else {return true;}
            }
            else {return false;}
          }
          else {return false;}}
          }
          else {return !(obj != null);}
        }
        public sealed override bool Equals(object obj) {
            // The as-cast turns null and foreign types into a false result instead of an
            // exception. Matching values go to the typed Equals, which carries the NaN rule.
            var _unique_obj = obj as global::Tortaria.Presentation.Acidbase.AcidBaseReturnType;
            if (_unique_obj != null) {
                return this.Equals(_unique_obj);
            } else {
                return false;
            }
        }
        /// <summary>
        /// Returns false when the cases differ. For example NewAcid(1.0).Equals(NewBase(1.0)) is
        /// false because the tags are 0 and 1. A null argument also gives false.
        /// </summary>
        public bool Equals(global::Tortaria.Presentation.Acidbase.AcidBaseReturnType obj)
        {
          if (this != null) {
          if (obj != null) {
            int tagLocal;
            int tagObj;
            if (this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType._Cancel) { tagLocal = 2; }
            else if (this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base) { tagLocal = 1; }
            else { tagLocal = 0; }
            if (obj is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType._Cancel) { tagObj = 2; }
            else if (obj is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base) { tagObj = 1; }
            else { tagObj = 0; }
            if (tagLocal == tagObj) {
              if (this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Acid) {
              double x1 = ((global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Acid)((object)this)).item;
              double y1 = ((global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Acid)obj).item;
              // x1 != x1 holds only for NaN, so this branch returns true exactly when both items
              // are NaN. NewAcid(double.NaN).Equals(NewAcid(double.NaN)) is therefore true,
              // although NaN == NaN is false.
              if (x1 != x1 ? !(y1 == y1) : false)
                return true;
              else
                return x1 == y1;
              }
              if (this is global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base) {
              double x1 = ((global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base)((object)this)).item;
              double y1 = ((global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base)obj).item;
              if (x1 != x1 ? !(y1 == y1) : false)
                return true;
              else
                return x1 == y1;
              }
              // Only Cancel reaches here, and it has no data to compare.
              return true;
            }
            else
              return false;
          }
          else
            return false;
          }
          else {return !(obj != null);}
        }
        /// <summary>
        /// Public so callers can read Item after a type test, but its constructor is internal, so
        /// outside code obtains instances only through NewAcid.
        /// </summary>
        [global::System.Serializable]
        [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.AcidDebugTypeProxy))]
        [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
        [global::System.Runtime.CompilerServices.SpecialName]
        public class Acid : global::Tortaria.Presentation.Acidbase.AcidBaseReturnType
        {
          /// <summary>
          /// Readonly and set once by the constructor, which keeps the hash and ordering of a
          /// stored value stable. The comparison members read this field directly rather than
          /// through Item.
          /// </summary>
          [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
          internal readonly double item;
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          internal Acid(double item) : base() { this.item = item; }
          [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public double Item
          {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get
            {
              return this.item;
            }
          }
        }
        /// <summary>
        /// Mirrors Acid for the Base case. Outside code obtains instances only through NewBase.
        /// </summary>
        [global::System.Serializable]
        [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.BaseDebugTypeProxy))]
        [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
        [global::System.Runtime.CompilerServices.SpecialName]
        public class Base : global::Tortaria.Presentation.Acidbase.AcidBaseReturnType
        {
          [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
          internal readonly double item;
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          internal Base(double item) : base() { this.item = item; }
          [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public double Item
          {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get
            {
              return this.item;
            }
          }
        }
        /// <summary>
        /// Internal, so outside code reaches this case only through the Cancel property and detects
        /// it with IsCancel or Tag.
        /// </summary>
        [global::System.Serializable]
        [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.CancelDebugTypeProxy))]
        [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class _Cancel : global::Tortaria.Presentation.Acidbase.AcidBaseReturnType
        {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          internal _Cancel() : base() { }
        }
        /// <summary>
        /// Named by the DebuggerTypeProxy attribute on Acid. It lets a debugger show Item while the
        /// raw field stays hidden.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class AcidDebugTypeProxy
        {
          [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
          internal global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Acid _obj;
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public AcidDebugTypeProxy(global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Acid obj) { _obj = obj; }
          [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public double Item
          {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get
            {
              return this._obj.item;
            }
          }
        }
        /// <summary>
        /// Serves the same debugger role for Base, exposing its Item property.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class BaseDebugTypeProxy
        {
          [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
          internal global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base _obj;
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public BaseDebugTypeProxy(global::Tortaria.Presentation.Acidbase.AcidBaseReturnType.Base obj) { _obj = obj; }
          [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public double Item
          {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get
            {
              return this._obj.item;
            }
          }
        }
        /// <summary>
        /// Has no properties, so a debugger expanding a Cancel value shows nothing beyond the
        /// display string.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class CancelDebugTypeProxy
        {
          [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
          internal global::Tortaria.Presentation.Acidbase.AcidBaseReturnType._Cancel _obj;
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public CancelDebugTypeProxy(global::Tortaria.Presentation.Acidbase.AcidBaseReturnType._Cancel obj) { _obj = obj; }
        }
    }
}
