/*
 * Element-wise operations on double arrays treated as vectors, mostly taking F# function values as
 * the per-element callback. Most assign and inplace operations go through assign, which writes
 * f(i) into every index of dst, with closures that read the source arrays at that same index; the
 * _tstin variants run the same loops directly. Loop length comes from dst, or from the first array
 * in reductions, so every other array must be at least that long. Reductions cover folds, weighted
 * root-mean-square and max norms, minima, and constraint tests that build a 0/1 mask.
 */
using System;
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers {
  public static partial class NVector {
    public static double get(double[] v, int i) {
	return (v)[i];
      }

    public static void @set(double[] v, int i, double vi) {
	(v)[i] = vi;
      }

    /// <summary>
    /// Only dst.Length sets the range, so closures that index other arrays need those arrays to be
    /// at least as long as dst.
    /// </summary>
    public static void assign(FSharpFunc<int, double> f, double[] dst) {
	var n = (dst).Length;
	for (var i = 0; i <= n - 1; i = i + 1) {
	  (dst)[i] = f.Invoke(i);
	}
      }

    public static void inplace_map(FSharpFunc<double, double> f, double[] dst) {
	// Safe in place because each index is read inside f's closure just before the same index is
	// overwritten, and no other index is touched.
	assign(FSharpFunc<int, double>.FromConverter((i) => f.Invoke((dst)[i])), dst);
      }

    public static void inplace_mapi(FSharpFunc<int, FSharpFunc<double, double>> f, double[] dst) {
	assign(FSharpFunc<int, double>.FromConverter((i) => FSharpFunc<int, double>.InvokeFast<double>(f, i, (dst)[i])), dst);
      }

    public static void assign_map(double[] src, FSharpFunc<double, double> f, double[] dst) {
	assign(FSharpFunc<int, double>.FromConverter((i) => f.Invoke((src)[i])), dst);
      }

    public static void assign_mapi(double[] src, FSharpFunc<int, FSharpFunc<double, double>> f, double[] dst) {
	assign(FSharpFunc<int, double>.FromConverter((i) => FSharpFunc<int, double>.InvokeFast<double>(f, i, (src)[i])), dst);
      }

    public static void assign_map2(double[] src1, double[] src2, FSharpFunc<double, FSharpFunc<double, double>> f, double[] dst) {
	assign(FSharpFunc<int, double>.FromConverter((i) => FSharpFunc<double, double>.InvokeFast<double>(f, (src1)[i], (src2)[i])), dst);
      }

    public static void assign_mapi2(double[] src1, double[] src2, FSharpFunc<int, FSharpFunc<double, FSharpFunc<double, double>>> f, double[] dst) {
	assign(FSharpFunc<int, double>.FromConverter((i) => FSharpFunc<int, double>.InvokeFast<double, double>(f, i, (src1)[i], (src2)[i])), dst);
      }

    /// <summary>
    /// The callback gets dst[i] first and src[i] second, so f can combine the current destination
    /// value with the source.
    /// </summary>
    public static void assign_inplace_map(double[] src, FSharpFunc<double, FSharpFunc<double, double>> f, double[] dst) {
	assign(FSharpFunc<int, double>.FromConverter((i) => FSharpFunc<double, double>.InvokeFast<double>(f, (dst)[i], (src)[i])), dst);
      }

    public static void assign_inplace_mapi(double[] src, FSharpFunc<int, FSharpFunc<double, FSharpFunc<double, double>>> f, double[] dst) {
	assign(FSharpFunc<int, double>.FromConverter((i) => FSharpFunc<int, double>.InvokeFast<double, double>(f, i, (dst)[i], (src)[i])), dst);
      }

    /// <summary>
    /// Gives the same result as inplace_mapi, but runs the loop directly instead of building a
    /// closure and calling assign.
    /// </summary>
    public static void inplace_mapi_tstin(FSharpFunc<int, FSharpFunc<double, double>> f, double[] dst) {
	var n = (dst).Length;
	for (var i = 0; i <= n - 1; i = i + 1) {
      (dst)[i] = FSharpFunc<int, double>.InvokeFast<double>(f, i, (dst)[i]);
    }
      }

    /// <summary>
    /// Gives the same result as inplace_map, with a direct loop.
    /// </summary>
    public static void inplace_map_tstin(FSharpFunc<double, double> f, double[] dst) {
	var n = (dst).Length;
	for (var i = 0; i <= n - 1; i = i + 1) {
      (dst)[i] = f.Invoke((dst)[i]);
    }
      }

    public static void assign_tstin(FSharpFunc<int, double> f, double[] dst) {
	var n = (dst).Length;
	for (var i = 0; i <= n - 1; i = i + 1) {
      (dst)[i] = f.Invoke(i);
    }
      }

    public static void assign_map_tstin(double[] src, FSharpFunc<double, double> f, double[] dst) {
	var n = (dst).Length;
	for (var i = 0; i <= n - 1; i = i + 1) {
      (dst)[i] = f.Invoke((src)[i]);
    }
      }

    public static void assign_mapi_tstin(double[] src, FSharpFunc<int, FSharpFunc<double, double>> f, double[] dst) {
	var n = (dst).Length;
	for (var i = 0; i <= n - 1; i = i + 1) {
      (dst)[i] = FSharpFunc<int, double>.InvokeFast<double>(f, i, (src)[i]);
    }
      }

    public static void assign_map2_tstin(double[] src1, double[] src2, FSharpFunc<double, FSharpFunc<double, double>> f, double[] dst) {
	var n = (dst).Length;
	for (var i = 0; i <= n - 1; i = i + 1) {
      (dst)[i] = FSharpFunc<double, double>.InvokeFast<double>(f, (src1)[i], (src2)[i]);
    }
      }

    internal static double Map2Element(double[] src1, double[] src2, FSharpFunc<int, FSharpFunc<double, FSharpFunc<double, double>>> f, int i) {
	return FSharpFunc<int, double>.InvokeFast<double, double>(f, i, (src1)[i], (src2)[i]);
      }

    /// <summary>
    /// Each element is computed by Map2Element, which passes i, src1[i] and src2[i] to f.
    /// </summary>
    public static void assign_mapi2_tstin(double[] src1, double[] src2, FSharpFunc<int, FSharpFunc<double, FSharpFunc<double, double>>> f, double[] dst) {
	var n = (dst).Length;
	for (var i = 0; i <= n - 1; i = i + 1) {
      (dst)[i] = Map2Element(src1, src2, f, i);
    }
      }

    public static void assign_inplace_map_tstin(double[] src, FSharpFunc<double, FSharpFunc<double, double>> f, double[] dst) {
	var n = (dst).Length;
	for (var i = 0; i <= n - 1; i = i + 1) {
      (dst)[i] = FSharpFunc<double, double>.InvokeFast<double>(f, (dst)[i], (src)[i]);
    }
      }

    /// <summary>
    /// Argument order matches assign_inplace_mapi: index, then the current dst[i], then src[i].
    /// </summary>
    internal static double InplaceMapi2Element(double[] src, FSharpFunc<int, FSharpFunc<double, FSharpFunc<double, double>>> f, double[] dst, int i) {
	return FSharpFunc<int, double>.InvokeFast<double, double>(f, i, (dst)[i], (src)[i]);
      }

    public static void assign_inplace_mapi_tstin(double[] src, FSharpFunc<int, FSharpFunc<double, FSharpFunc<double, double>>> f, double[] dst) {
	var n = (dst).Length;
	for (var i = 0; i <= n - 1; i = i + 1) {
      (dst)[i] = InplaceMapi2Element(src, f, dst, i);
    }
      }

    public static void assign_copy(double[] src, double[] dst) {
	// BlockCopy counts bytes, so the element count is multiplied by sizeof(double), which is 8. It
	// copies src.Length elements, so dst must be at least that long.
	Buffer.BlockCopy(src, 0, dst, 0, (src).Length * sizeof(double));
      }

    public static double[] zero_create(int n) {
	return new double[n];
      }

    public static double[] zero_create_tstin(int n) {
	return new double[n];
      }

    public static double[] init(int n, FSharpFunc<int, double> f) {
	var v = new double[n];
	for (var i = 0; i <= (v).Length - 1; i = i + 1) {
	  (v)[i] = f.Invoke(i);
	}
	return v;
      }

    /// <summary>
    /// Returns a new array of src's length holding f applied to each element, and leaves src
    /// unchanged.
    /// </summary>
    public static double[] init_map(FSharpFunc<double, double> f, double[] src) {
	var n_ = (src).Length;
	var i = FSharpFunc<int, double>.FromConverter((k) => f.Invoke((src)[k]));
	var v = new double[n_];
	for (var j = 0; j <= (v).Length - 1; j = j + 1) {
	  (v)[j] = i.Invoke(j);
	}
	return v;
      }

    /// <summary>
    /// Stops at the first index where f returns false. Returns true only if the loop ran past the
    /// end, so an empty array gives true.
    /// </summary>
    public static bool for_all_i<a>(FSharpFunc<int, FSharpFunc<a, bool>> f, a[] src) {
	var n = (src).Length;
	var loop = 0;
	while ((loop < n) && f.Invoke(loop).Invoke((src)[loop])) {
	  loop = loop + 1;
	}
	return loop >= n;
      }

    public static bool for_all<a>(FSharpFunc<a, bool> f, a[] src) {
	var n = (src).Length;
	var loop = 0;
	while ((loop < n) && f.Invoke((src)[loop])) {
	  loop = loop + 1;
	}
	return loop >= n;
      }

    /// <summary>
    /// Compares element by element with F# generic equality and stops at the first mismatch.
    /// </summary>
    public static bool vectorsAreEqual<a>(a[] xs, a[] ys) {
	var n = (xs).Length;
	var loop = 0;
	while ((loop < n) && 
	       LanguagePrimitives.HashCompare.GenericEqualityIntrinsic((xs)[loop], (ys)[loop])) {
	  loop = loop + 1;
	}
	return loop >= n;
      }

    public static void assign_scale(double c, double[] src, double[] dst) {
	assign(FSharpFunc<int, double>.FromConverter((i) => (src)[i] * c), dst);
      }

    /// <summary>
    /// Overwrites every element with c and ignores the old values.
    /// </summary>
    public static void inplace_const(double c, double[] dst) {
	inplace_map(FSharpFunc<double, double>.FromConverter((_arg1) => c), dst);
      }

    public static void inplace_add_const(double c, double[] dst) {
	inplace_map(FSharpFunc<double, double>.FromConverter((x_) => x_ + c), dst);
      }

    public static void inplace_scale(double c, double[] dst) {
	inplace_map(FSharpFunc<double, double>.FromConverter((x_) => x_ * c), dst);
      }

    public static void assign_abs(double[] src, double[] dst) {
	assign_map(src, FSharpFunc<double, double>.FromConverter((arg00) => Math.Abs(arg00)), dst);
      }

    /// <summary>
    /// Computes 1/x for each element with IEEE division, so a zero entry becomes an infinity and
    /// does not throw.
    /// </summary>
    public static void assign_inv(double[] src, double[] dst) {
	assign_map(src, FSharpFunc<double, double>.FromConverter((arg00) => 1.0 / arg00), dst);
      }

    public static void assign_product(double[] asrc, double[] bsrc, double[] dst) {
	assign_map2(asrc, bsrc, FSharpFunc<double, FSharpFunc<double, double>>.FromConverter((arg00) => FSharpFunc<double, double>.FromConverter((arg10) => arg00 * arg10)), dst);
      }

    public static void inplace_scale_lin(double c, double[] src, double[] dst) {
	// Computes dst[i] = dst[i]*c + src[i] in place. For example, c=2, dst[i]=3 and src[i]=1 give
	// 7.
	assign_map2(dst, src, FSharpFunc<double, FSharpFunc<double, double>>.FromConverter((arg00) => FSharpFunc<double, double>.FromConverter((arg10) => (arg00 * c) + arg10)), dst);
      }

    /// <summary>
    /// A left fold that also passes the index: acc = f(i, acc, v[i]) for i from 0 upward. An empty
    /// v returns acc0 unchanged.
    /// </summary>
    public static b aggregate<b>(b acc0, FSharpFunc<int, FSharpFunc<b, FSharpFunc<double, b>>> f, double[] v) {
	var acc = acc0;
	var n = (v).Length;
	for (var i = 0; i <= n - 1; i = i + 1) {
	  acc = FSharpFunc<int, b>.InvokeFast<double, b>(f, i, acc, (v)[i]);
    }
	return acc;
      }

    public static a aggregate_gen<a, b>(a acc0, FSharpFunc<int, FSharpFunc<a, FSharpFunc<b, a>>> f, b[] v) {
	var acc = acc0;
	var n = (v).Length;
	for (var i = 0; i <= n - 1; i = i + 1) {
	  acc = FSharpFunc<int, a>.InvokeFast<b, a>(f, i, acc, (v)[i]);
    }
	return acc;
      }

    /// <summary>
    /// Checks up front that all three lengths match and throws otherwise, then folds f(acc,
    /// arr1[i], arr2[i], arr3[i]) in index order.
    /// </summary>
    public static a fold3<a, t1, t2, t3>(FSharpFunc<a, FSharpFunc<t1, FSharpFunc<t2, FSharpFunc<t3, a>>>> f, a acc, t1[] arr1, t2[] arr2, t3[] arr3) {
	if (((arr1).Length != (arr2).Length) || ((arr1).Length != (arr3).Length)) {
	    throw new System.Exception("all three arrayes must be of the same length in fold3");
	  } else {
	  var acc1 = acc;
	  var n = (arr1).Length;
	  for (var i = 0; i <= n - 1; i = i + 1) {
	    acc1 = FSharpFunc<a, t1>.InvokeFast<t2, t3, a>(f, acc1, (arr1)[i], (arr2)[i], (arr3)[i]);
    }
	  return acc1;}
      }

    /// <summary>
    /// Sums f(arr1[i], arr2[i]) starting from 0.0 after checking that the two lengths match.
    /// </summary>
    public static double sumBy2<t1, t2>(FSharpFunc<t1, FSharpFunc<t2, double>> f, t1[] arr1, t2[] arr2) {
	if ((arr1).Length != (arr2).Length) {
	    throw new System.Exception("both arrayes must be of the same length in sumBy2");
	  } else {
	  var acc = 0.0;
	  var n = (arr1).Length;
	  for (var i = 0; i <= n - 1; i = i + 1) {
	    acc = acc + FSharpFunc<t1, t2>.InvokeFast<double>(f, (arr1)[i], (arr2)[i]);
    }
	  return acc;}
      }

    /// <summary>
    /// Same pattern as sumBy2, but the callback returns int and the sum is an int.
    /// </summary>
    public static int sumBy3<t1, t2, t3>(FSharpFunc<t1, FSharpFunc<t2, FSharpFunc<t3, int>>> f, t1[] arr1, t2[] arr2, t3[] arr3) {
	if (((arr1).Length != (arr2).Length) || ((arr1).Length != (arr3).Length)) {
	    throw new System.Exception("all three arrayes must be of the same length in sumBy3");
	  } else {
	  var acc = 0;
	  var n = (arr1).Length;
	  for (var i = 0; i <= n - 1; i = i + 1) {
	    acc = acc + FSharpFunc<t1, t2>.InvokeFast<t3, int>(f, (arr1)[i], (arr2)[i], (arr3)[i]);
    }
	  return acc;}
      }

    /// <summary>
    /// Fold over two arrays in step. Only v1.Length sets the range, so v2 must be at least as long.
    /// </summary>
    public static b aggregate2<b>(b acc0, FSharpFunc<int, FSharpFunc<b, FSharpFunc<double, FSharpFunc<double, b>>>> f, double[] v1, double[] v2) {
	var acc = acc0;
	var n = (v1).Length;
	for (var i = 0; i <= n - 1; i = i + 1) {
	  acc = FSharpFunc<int, b>.InvokeFast<double, double, b>(f, i, acc, (v1)[i], (v2)[i]);
    }
	return acc;
      }

    public static double wrms_norm_agg(double[] v, double[] weight) {
	var z = 0.0;
	for (var i = 0; i <= (v).Length - 1; i = i + 1) {
	  z = WeightedNormStep(i, z, (v)[i], (weight)[i]);
	}
	// For an empty v this is 0/0, giving NaN. NaN > 0.0 is false, so the method then returns 0.0
	// rather than NaN.
	var z_ = z / (v).Length;
	return (z_ > 0.0) ? Math.Sqrt(z_) : 0.0;
      }

    /// <summary>
    /// Entries whose id value is not positive leave the accumulator unchanged.
    /// </summary>
    internal static double WeightedNormMaskStep(double[] id, int i, double acc, double vi, double wi) {
	return ((id)[i] > 0.0) ? (acc + (vi * wi) * (vi * wi)) : acc;
      }

    /// <summary>
    /// Each unmasked entry adds (v[i]*w[i])^2, and the total is divided by the full length before
    /// the final square root, as in wrms_norm_mask.
    /// </summary>
    public static double wrms_norm_mask_agg(double[] v, double[] weight, double[] id) {
	var z = 0.0;
	for (var i = 0; i <= (v).Length - 1; i = i + 1) {
	  z = WeightedNormMaskStep(id, i, z, (v)[i], (weight)[i]);
	}
	var z_ = z / (v).Length;
	return (z_ > 0.0) ? Math.Sqrt(z_) : 0.0;
      }

    /// <summary>
    /// Computes sqrt(sum((v[i]*w[i])^2) / n). For example, v=[3,4] and w=[1,1] give 25/2=12.5,
    /// whose square root is about 3.54.
    /// </summary>
    public static double wrms_norm(double[] v, double[] weight) {
	var acc = 0.0;
	var n = (v).Length;
	for (var i = 0; i <= n - 1; i = i + 1) {
double z = (v)[i] * (weight)[i];
acc = acc + (z * z);
    }
	var z_ = acc / (v).Length;
	return (z_ > 0.0) ? Math.Sqrt(z_) : 0.0;
      }

    /// <summary>
    /// Masked-out entries still count in the divisor. With v=[3,4], w=[1,1] and id=[1,0], the sum
    /// is 9, 9/2=4.5, and the result is about 2.12.
    /// </summary>
    public static double wrms_norm_mask(double[] v, double[] weight, double[] id) {
	var acc = 0.0;
	var n = (v).Length;
	for (var i = 0; i <= n - 1; i = i + 1) {
if ((id)[i] > 0.0) {
	  double z = (v)[i] * (weight)[i];
	  acc = acc + (z * z);
	}
    }
	var z_ = acc / (v).Length;
	return (z_ > 0.0) ? Math.Sqrt(z_) : 0.0;
      }

    /// <summary>
    /// Reads v[0] first, so v must be non-empty. A value r replaces the current best when iff(r,
    /// best) is true. With a strict comparison such as (&gt;), ties keep the earlier element.
    /// </summary>
    public static b aggregate_if<b>(FSharpFunc<b, FSharpFunc<b, bool>> iff, FSharpFunc<double, b> f, double[] v) {
	var n = (v).Length;
	var start = f.Invoke((v)[0]);
	var mx = start;
	for (var i = 1; i <= n - 1; i = i + 1) {
var r = f.Invoke((v)[i]);
if (FSharpFunc<b, b>.InvokeFast<bool>(iff, r, mx)) {
	  mx = r;
	}
    }
	return mx;
      }

    /// <summary>
    /// Needs a non-empty v. The scan starts from v[0] and keeps the smaller value.
    /// </summary>
    public static double vector_min_a(double[] v) {
	var mx = (v)[0];
	var n = (v).Length;
	for (var i = 1; i <= n - 1; i = i + 1) {
var r = (v)[i];
if (r < mx) {
	  mx = r;
	}
    }
	return mx;
      }

    /// <summary>
    /// Needs a non-empty v. The scan starts from |v[0]| and returns the largest absolute value.
    /// </summary>
    public static double max_norm_b(double[] v) {
	var mx = Math.Abs((v)[0]);
	var n = (v).Length;
	for (var i = 1; i <= n - 1; i = i + 1) {
var r = Math.Abs((v)[i]);
if (r > mx) {
	  mx = r;
	}
    }
	return mx;
      }

    public static double max_norm_a(double[] v) {
	var mx = Math.Abs((v)[0]);
	var n = (v).Length;
	for (var i = 1; i <= n - 1; i = i + 1) {
var r = Math.Abs((v)[i]);
if (r > mx) {
	  mx = r;
	}
    }
	return mx;
      }

    public static double vector_min(double[] v) {
	var mx = (v)[0];
	var n = (v).Length;
	for (var i = 1; i <= n - 1; i = i + 1) {
var r = (v)[i];
if (r < mx) {
	  mx = r;
	}
    }
	return mx;
      }

    /// <summary>
    /// Unlike max_norm_a, this starts from 0.0, so an empty array returns 0.0 instead of failing on
    /// v[0].
    /// </summary>
    public static double max_norm(double[] v) {
	var mx = 0.0;
	var n = (v).Length;
	for (var i = 0; i <= n - 1; i = i + 1) {
var r = Math.Abs((v)[i]);
if (r > mx) {
	  mx = r;
	}
    }
	return mx;
      }

    /// <summary>
    /// Indices with a zero denominator are skipped. If every denominator is zero, or num is empty,
    /// the result stays +infinity. For example, num=[2,5] and denom=[0,-1] give -5.
    /// </summary>
    public static double min_quotient(double[] num, double[] denom) {
	var min = double.PositiveInfinity;
	var n = (num).Length;
	for (var i = 0; i <= n - 1; i = i + 1) {
var den_i = (denom)[i];
if (den_i != 0.0) {
	  var q = (num)[i] / den_i;
	  if (q < min) {
	    min = q;
	  }
	}
    }
	return min;
      }

    public static bool check_constr(ZeroConstraint[] constraints, int i, double value) {
	// Maps each constraint tag to a sign test on value. Tag 0 never triggers, and any tag above 3
	// uses the strict positive test.
	switch ((constraints)[i].Tag) {
	case 0:
	  return false;
	case 1:
	  return value <= 0.0;
	case 2:
	  return value < 0.0;
	case 3:
	  return value >= 0.0;
	default:
	  return value > 0.0;
    }
      }

    public static bool check_constr_opt(FSharpOption<ZeroConstraint[]> constraintsOpt, int i, double value) {
	// An F# None option is represented as null, so having no constraints array makes every check
	// false.
	if (constraintsOpt == null) {
	    return false;
	  } else {
	  return check_constr(constraintsOpt.Value, i, value);}
      }

    public static bool assign_constraint_mask(ZeroConstraint[] constraints, double[] y, double[] dst) {
	var n = (y).Length;
	var feasible = true;
	for (var i = 0; i <= n - 1; i = i + 1) {
     (dst)[i] = 0.0;
     var v_i = (y)[i];
     bool r;
     // Uses the same tag-to-test mapping as check_constr, written out inline.
     switch ((constraints)[i].Tag) {
     case 0:
	 r = false;
	 break;
     case 1:
	 r = v_i <= 0.0;
	 break;
     case 2:
	 r = v_i < 0.0;
	 break;
     case 3:
	 r = v_i >= 0.0;
	 break;
     default:
	 r = v_i > 0.0;
	 break;
     }
     // A triggered test marks dst[i] with 1.0 and clears the feasible result. The loop keeps
     // going, so every triggered entry is marked, not just the first.
     if (r) {
	 feasible = false;
	 (dst)[i] = 1.0;
     }
	}
	return feasible;
      }
  }
}
