using Microsoft.FSharp.Core;

#nullable enable

namespace Tortaria.Solvers
{
    /// <summary>
    /// Static helpers behind the BandMat ordering, equality and hash. Ordering reads M, N, ldim,
    /// mu, ml, s_mu and ldata but never data, so a comparison of 0 does not imply equality, which also
    /// checks data.
    /// </summary>
    internal static class BandMatOrdering
    {
        /// <summary>
        /// Breaks ties on the trailing extents mu, ml, s_mu, ldata, in that order. Every result is -1, 0
        /// or 1, never a raw difference, so no subtraction can overflow. unitVar is never read;
        /// callers pass null.
        /// </summary>
        internal static int CompareExtentsWithComparer(Tortaria.Solvers.BandMat @this, Tortaria.Solvers.BandMat obj, Microsoft.FSharp.Core.Unit unitVar)
        {
            int result;
            var value1 = @this.mu;
            var value2 = obj.mu;
            int cmp1;
            // Uses two explicit tests instead of subtracting, so int.MinValue against int.MaxValue
            // still orders correctly.
            if (value1 < value2)
            {
                cmp1 = -1;
            }
            else
            {
                cmp1 = value1 > value2 ? 1 : 0;
            }
            result = cmp1;
            // The first unequal field decides the result. Later fields are read only on a tie.
            if (result < 0)
            {
                return result;
            }
            else if (result > 0)
            {
                return result;
            }
            else
            {
                value2 = @this.ml;
                var value3 = obj.ml;
                int cmp2;
                if (value2 < value3)
                {
                    cmp2 = -1;
                }
                else
                {
                    cmp2 = value2 > value3 ? 1 : 0;
                }
                value1 = cmp2;
                if (value1 < 0)
                {
                    return value1;
                }
                else if (value1 > 0)
                {
                    return value1;
                }
                else
                {
                    value3 = @this.s_mu;
                    var value4 = obj.s_mu;
                    int cmp3;
                    if (value3 < value4)
                    {
                        cmp3 = -1;
                    }
                    else
                    {
                        cmp3 = value3 > value4 ? 1 : 0;
                    }
                    value2 = cmp3;
                    if (value2 < 0)
                    {
                        return value2;
                    }
                    else if (value2 > 0)
                    {
                        return value2;
                    }
                    else
                    {
                        value3 = @this.ldata;
                        value4 = obj.ldata;
                        if (value3 < value4)
                        {
                            return -1;
                        }
                        else
                        {
                            return value3 > value4 ? 1 : 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares the leading extents M, N, ldim. Only on a full tie does it defer to the
        /// trailing extents, so the leading fields always outrank the trailing ones.
        /// </summary>
        internal static int CompareLeadingExtents(Tortaria.Solvers.BandMat @this, Tortaria.Solvers.BandMat obj, Microsoft.FSharp.Core.Unit unitVar)
        {
            int result;
            var value1 = @this.M;
            var value2 = obj.M;
            int cmp1;
            if (value1 < value2)
            {
                cmp1 = -1;
            }
            else
            {
                cmp1 = value1 > value2 ? 1 : 0;
            }
            result = cmp1;
            if (result < 0)
            {
                return result;
            }
            else if (result > 0)
            {
                return result;
            }
            else
            {
                value2 = @this.N;
                var value3 = obj.N;
                int cmp2;
                if (value2 < value3)
                {
                    cmp2 = -1;
                }
                else
                {
                    cmp2 = value2 > value3 ? 1 : 0;
                }
                value1 = cmp2;
                if (value1 < 0)
                {
                    return value1;
                }
                else if (value1 > 0)
                {
                    return value1;
                }
                else
                {
                    value3 = @this.ldim;
                    var value4 = obj.ldim;
                    int cmp3;
                    if (value3 < value4)
                    {
                        cmp3 = -1;
                    }
                    else
                    {
                        cmp3 = value3 > value4 ? 1 : 0;
                    }
                    value2 = cmp3;
                    if (value2 < 0)
                    {
                        return value2;
                    }
                    else if (value2 > 0)
                    {
                        return value2;
                    }
                    else
                    {
                        // The leading extents all match, so the trailing extents settle the order.
                        return CompareExtentsWithComparer(@this, obj, null);
                    }
                }
            }
        }

        /// <summary>
        /// Has the same field order and -1/0/1 results as CompareExtentsWithComparer.
        /// CompareLeadingThenTrailing relies on this as its tail step.
        /// </summary>
        internal static int CompareTrailingExtents(Tortaria.Solvers.BandMat @this, Tortaria.Solvers.BandMat objTemp, Microsoft.FSharp.Core.Unit unitVar)
        {
            int result;
            var value1 = @this.mu;
            var value2 = objTemp.mu;
            int cmp1;
            if (value1 < value2)
            {
                cmp1 = -1;
            }
            else
            {
                cmp1 = value1 > value2 ? 1 : 0;
            }
            result = cmp1;
            if (result < 0)
            {
                return result;
            }
            else if (result > 0)
            {
                return result;
            }
            else
            {
                value2 = @this.ml;
                var value3 = objTemp.ml;
                int cmp2;
                if (value2 < value3)
                {
                    cmp2 = -1;
                }
                else
                {
                    cmp2 = value2 > value3 ? 1 : 0;
                }
                value1 = cmp2;
                if (value1 < 0)
                {
                    return value1;
                }
                else if (value1 > 0)
                {
                    return value1;
                }
                else
                {
                    value3 = @this.s_mu;
                    var value4 = objTemp.s_mu;
                    int cmp3;
                    if (value3 < value4)
                    {
                        cmp3 = -1;
                    }
                    else
                    {
                        cmp3 = value3 > value4 ? 1 : 0;
                    }
                    value2 = cmp3;
                    if (value2 < 0)
                    {
                        return value2;
                    }
                    else if (value2 > 0)
                    {
                        return value2;
                    }
                    else
                    {
                        value3 = @this.ldata;
                        value4 = objTemp.ldata;
                        if (value3 < value4)
                        {
                            return -1;
                        }
                        else
                        {
                            return value3 > value4 ? 1 : 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes an earlier comparison result n. A nonzero n is returned unchanged. Zero falls
        /// through to a full leading-then-trailing comparison of the two descriptors.
        /// </summary>
        internal static int CompareLeadingThenTrailing(Tortaria.Solvers.BandMat @this, Tortaria.Solvers.BandMat objTemp, int n, Microsoft.FSharp.Core.Unit unitVar)
        {
            // An earlier field that already differs settles the order.
            if (n != 0)
            {
                return n;
            }
            else
            {
                int result;
                var value1 = @this.M;
                var value2 = objTemp.M;
                int cmp1;
                if (value1 < value2)
                {
                    cmp1 = -1;
                }
                else
                {
                    cmp1 = value1 > value2 ? 1 : 0;
                }
                result = cmp1;
                if (result < 0)
                {
                    return result;
                }
                else if (result > 0)
                {
                    return result;
                }
                else
                {
                    value2 = @this.N;
                    var value3 = objTemp.N;
                    int cmp2;
                    if (value2 < value3)
                    {
                        cmp2 = -1;
                    }
                    else
                    {
                        cmp2 = value2 > value3 ? 1 : 0;
                    }
                    value1 = cmp2;
                    if (value1 < 0)
                    {
                        return value1;
                    }
                    else if (value1 > 0)
                    {
                        return value1;
                    }
                    else
                    {
                        value3 = @this.ldim;
                        var value4 = objTemp.ldim;
                        int cmp3;
                        if (value3 < value4)
                        {
                            cmp3 = -1;
                        }
                        else
                        {
                            cmp3 = value3 > value4 ? 1 : 0;
                        }
                        value2 = cmp3;
                        if (value2 < 0)
                        {
                            return value2;
                        }
                        else if (value2 > 0)
                        {
                            return value2;
                        }
                        else
                        {
                            // Leading fields tie, so the result comes from mu, ml, s_mu, ldata.
                            return CompareTrailingExtents(@this, objTemp, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Folds every field into one hash, including data, so it stays consistent with
        /// IsSameExtents: descriptors that are equal under the same comparer give equal hashes. The
        /// fold order is ldata, s_mu, ml, mu, ldim, N, M, then data. Reordering these lines changes every
        /// hash value but not correctness.
        /// </summary>
        internal static int GetExtentsHashCode(System.Collections.IEqualityComparer comp, Tortaria.Solvers.BandMat @this, Microsoft.FSharp.Core.Unit unitVar)
        {
            var hash = 0;
            // Starting from hash 0, this step gives -1640531527 + ldata. For ldata = 5 that is
            // -1640531522. The additions and shifts wrap silently under the default unchecked
            // context. hash >> 2 is an arithmetic shift, so a negative hash keeps its sign bits.
            hash = -1640531527 + (@this.ldata + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (@this.s_mu + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (@this.ml + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (@this.mu + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (@this.ldim + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (@this.N + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (@this.M + ((hash << 6) + (hash >> 2)));
            // data is hashed through the supplied comparer rather than its own GetHashCode, matching
            // the comparer-based equality test on data in IsSameExtents.
            hash = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.data) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        /// <summary>
        /// Structural equality over all eight fields. A null obj or one that is not a BandMat gives
        /// false, never an exception.
        /// </summary>
        internal static bool IsSameExtents(Tortaria.Solvers.BandMat @this, object obj, System.Collections.IEqualityComparer comp, Microsoft.FSharp.Core.Unit unitVar)
        {
            // The as-cast yields null for both a null argument and a different type. The single
            // null check below covers both.
            Tortaria.Solvers.BandMat? other = obj as Tortaria.Solvers.BandMat;
            if (other != null)
            {
                // data is compared first and through comp, so element equality follows the caller's
                // comparer. The int fields after it use plain ==.
                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.data, other.data))
                {
                    if (@this.M == other.M)
                    {
                        if (@this.N == other.N)
                        {
                            if (@this.ldim == other.ldim)
                            {
                                if (@this.mu == other.mu)
                                {
                                    if (@this.ml == other.ml)
                                    {
                                        if (@this.s_mu == other.s_mu)
                                        {
                                            // Every field before this matched, so equality now
                                            // depends only on ldata.
                                            return @this.ldata == other.ldata;
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
