using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Mosframe.Linq
{
    /// <summary>
    /// The LINQ calls the game makes through Mosframe.Linq, handed on to System.Linq. A file that
    /// imports both namespaces must not call these (the calls would be ambiguous).
    /// </summary>
    public static class Enumerable
    {
        /// <summary>
        /// Where and Select are deferred: the predicate or selector runs again on every
        /// enumeration. Use ToList to evaluate once.
        /// </summary>
        public static IEnumerable<TSource> Where<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) => System.Linq.Enumerable.Where(source, predicate);
        public static IEnumerable<TSource> Where<TSource>(this IEnumerable<TSource> source, Func<TSource, int, bool> predicate) => System.Linq.Enumerable.Where(source, predicate);
        public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector) => System.Linq.Enumerable.Select(source, selector);
        public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, int, TResult> selector) => System.Linq.Enumerable.Select(source, selector);
        public static IEnumerable<TResult> SelectMany<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, IEnumerable<TResult>> selector) => System.Linq.Enumerable.SelectMany(source, selector);
        /// <summary>
        /// OrderBy is stable, so equal keys keep their source order. ThenBy adds keys only to an
        /// OrderBy result.
        /// </summary>
        public static IOrderedEnumerable<TSource> OrderBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector) => System.Linq.Enumerable.OrderBy(source, keySelector);
        public static IOrderedEnumerable<TSource> OrderBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IComparer<TKey> comparer) => System.Linq.Enumerable.OrderBy(source, keySelector, comparer);
        public static IOrderedEnumerable<TSource> OrderByDescending<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector) => System.Linq.Enumerable.OrderByDescending(source, keySelector);
        public static IOrderedEnumerable<TSource> OrderByDescending<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IComparer<TKey> comparer) => System.Linq.Enumerable.OrderByDescending(source, keySelector, comparer);
        public static IOrderedEnumerable<TSource> ThenBy<TSource, TKey>(this IOrderedEnumerable<TSource> source, Func<TSource, TKey> keySelector) => System.Linq.Enumerable.ThenBy(source, keySelector);
        public static IOrderedEnumerable<TSource> ThenByDescending<TSource, TKey>(this IOrderedEnumerable<TSource> source, Func<TSource, TKey> keySelector) => System.Linq.Enumerable.ThenByDescending(source, keySelector);
        /// <summary>
        /// Count without a predicate uses ICollection.Count when the source has it; otherwise it
        /// walks the whole source.
        /// </summary>
        public static int Count<TSource>(this IEnumerable<TSource> source) => System.Linq.Enumerable.Count(source);
        public static int Count<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) => System.Linq.Enumerable.Count(source, predicate);
        /// <summary>
        /// First and Last throw InvalidOperationException on an empty source or when nothing
        /// matches.
        /// </summary>
        public static TSource First<TSource>(this IEnumerable<TSource> source) => System.Linq.Enumerable.First(source);
        public static TSource First<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) => System.Linq.Enumerable.First(source, predicate);
        /// <summary>
        /// FirstOrDefault returns default(TSource) when nothing matches. For value types that is 0,
        /// which cannot be told apart from a real 0.
        /// </summary>
        public static TSource FirstOrDefault<TSource>(this IEnumerable<TSource> source) => System.Linq.Enumerable.FirstOrDefault(source);
        public static TSource FirstOrDefault<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) => System.Linq.Enumerable.FirstOrDefault(source, predicate);
        /// <summary>
        /// Last walks the whole source unless the source is an IList.
        /// </summary>
        public static TSource Last<TSource>(this IEnumerable<TSource> source) => System.Linq.Enumerable.Last(source);
        public static TSource Last<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) => System.Linq.Enumerable.Last(source, predicate);
        public static TSource LastOrDefault<TSource>(this IEnumerable<TSource> source) => System.Linq.Enumerable.LastOrDefault(source);
        public static TSource LastOrDefault<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) => System.Linq.Enumerable.LastOrDefault(source, predicate);
        /// <summary>
        /// Any without a predicate stops at the first element.
        /// </summary>
        public static bool Any<TSource>(this IEnumerable<TSource> source) => System.Linq.Enumerable.Any(source);
        public static bool Any<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) => System.Linq.Enumerable.Any(source, predicate);
        /// <summary>
        /// Single throws when there are zero or more than one matches. SingleOrDefault throws only
        /// on more than one.
        /// </summary>
        public static TSource Single<TSource>(this IEnumerable<TSource> source) => System.Linq.Enumerable.Single(source);
        public static TSource Single<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) => System.Linq.Enumerable.Single(source, predicate);
        public static TSource SingleOrDefault<TSource>(this IEnumerable<TSource> source) => System.Linq.Enumerable.SingleOrDefault(source);
        public static TSource SingleOrDefault<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) => System.Linq.Enumerable.SingleOrDefault(source, predicate);
        /// <summary>
        /// All is true on an empty source, while Any with a predicate is false.
        /// </summary>
        public static bool All<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) => System.Linq.Enumerable.All(source, predicate);
        public static List<TSource> ToList<TSource>(this IEnumerable<TSource> source) => System.Linq.Enumerable.ToList(source);
        public static TSource[] ToArray<TSource>(this IEnumerable<TSource> source) => System.Linq.Enumerable.ToArray(source);
        /// <summary>
        /// ToDictionary throws ArgumentException on a duplicate key and ArgumentNullException on a
        /// null key.
        /// </summary>
        public static Dictionary<TKey, TSource> ToDictionary<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector) => System.Linq.Enumerable.ToDictionary(source, keySelector);
        public static Dictionary<TKey, TElement> ToDictionary<TSource, TKey, TElement>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector) => System.Linq.Enumerable.ToDictionary(source, keySelector, elementSelector);
        /// <summary>
        /// A count of zero or less makes Take return nothing and makes Skip skip nothing.
        /// </summary>
        public static IEnumerable<TSource> Take<TSource>(this IEnumerable<TSource> source, int count) => System.Linq.Enumerable.Take(source, count);
        public static IEnumerable<TSource> Skip<TSource>(this IEnumerable<TSource> source, int count) => System.Linq.Enumerable.Skip(source, count);
        /// <summary>
        /// Distinct compares with the default equality comparer.
        /// </summary>
        public static IEnumerable<TSource> Distinct<TSource>(this IEnumerable<TSource> source) => System.Linq.Enumerable.Distinct(source);
        /// <summary>
        /// Reverse buffers the whole source before yielding the first element.
        /// </summary>
        public static IEnumerable<TSource> Reverse<TSource>(this IEnumerable<TSource> source) => System.Linq.Enumerable.Reverse(source);
        public static IEnumerable<TSource> Concat<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second) => System.Linq.Enumerable.Concat(first, second);
        public static bool Contains<TSource>(this IEnumerable<TSource> source, TSource value) => System.Linq.Enumerable.Contains(source, value);
        /// <summary>
        /// ElementAt throws ArgumentOutOfRangeException when the index is past the end or negative.
        /// </summary>
        public static TSource ElementAt<TSource>(this IEnumerable<TSource> source, int index) => System.Linq.Enumerable.ElementAt(source, index);
        /// <summary>
        /// Cast throws InvalidCastException on the first element of a different type, at
        /// enumeration time. OfType skips such elements instead.
        /// </summary>
        public static IEnumerable<TResult> Cast<TResult>(this IEnumerable source) => System.Linq.Enumerable.Cast<TResult>(source);
        public static IEnumerable<TResult> OfType<TResult>(this IEnumerable source) => System.Linq.Enumerable.OfType<TResult>(source);
        /// <summary>
        /// GroupBy buffers the whole source on first enumeration. Groups come out in the order
        /// their keys first appear.
        /// </summary>
        public static IEnumerable<IGrouping<TKey, TSource>> GroupBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector) => System.Linq.Enumerable.GroupBy(source, keySelector);
        /// <summary>
        /// Int and long sums are checked: summing int.MaxValue twice throws OverflowException
        /// instead of wrapping.
        /// </summary>
        public static int Sum(this IEnumerable<int> source) => System.Linq.Enumerable.Sum(source);
        public static int Sum<TSource>(this IEnumerable<TSource> source, Func<TSource, int> selector) => System.Linq.Enumerable.Sum(source, selector);
        /// <summary>
        /// Max, Min and Average on an empty source throw InvalidOperationException. Sum on an empty
        /// source is 0.
        /// </summary>
        public static int Max(this IEnumerable<int> source) => System.Linq.Enumerable.Max(source);
        public static int Max<TSource>(this IEnumerable<TSource> source, Func<TSource, int> selector) => System.Linq.Enumerable.Max(source, selector);
        public static int Min(this IEnumerable<int> source) => System.Linq.Enumerable.Min(source);
        public static int Min<TSource>(this IEnumerable<TSource> source, Func<TSource, int> selector) => System.Linq.Enumerable.Min(source, selector);
        public static double Average<TSource>(this IEnumerable<TSource> source, Func<TSource, int> selector) => System.Linq.Enumerable.Average(source, selector);
        public static long Sum(this IEnumerable<long> source) => System.Linq.Enumerable.Sum(source);
        public static long Sum<TSource>(this IEnumerable<TSource> source, Func<TSource, long> selector) => System.Linq.Enumerable.Sum(source, selector);
        public static long Max(this IEnumerable<long> source) => System.Linq.Enumerable.Max(source);
        public static long Max<TSource>(this IEnumerable<TSource> source, Func<TSource, long> selector) => System.Linq.Enumerable.Max(source, selector);
        public static long Min(this IEnumerable<long> source) => System.Linq.Enumerable.Min(source);
        public static long Min<TSource>(this IEnumerable<TSource> source, Func<TSource, long> selector) => System.Linq.Enumerable.Min(source, selector);
        public static double Average<TSource>(this IEnumerable<TSource> source, Func<TSource, long> selector) => System.Linq.Enumerable.Average(source, selector);
        public static float Sum(this IEnumerable<float> source) => System.Linq.Enumerable.Sum(source);
        public static float Sum<TSource>(this IEnumerable<TSource> source, Func<TSource, float> selector) => System.Linq.Enumerable.Sum(source, selector);
        public static float Max(this IEnumerable<float> source) => System.Linq.Enumerable.Max(source);
        public static float Max<TSource>(this IEnumerable<TSource> source, Func<TSource, float> selector) => System.Linq.Enumerable.Max(source, selector);
        public static float Min(this IEnumerable<float> source) => System.Linq.Enumerable.Min(source);
        public static float Min<TSource>(this IEnumerable<TSource> source, Func<TSource, float> selector) => System.Linq.Enumerable.Min(source, selector);
        public static double Average<TSource>(this IEnumerable<TSource> source, Func<TSource, float> selector) => System.Linq.Enumerable.Average(source, selector);
        /// <summary>
        /// Double sums do not throw on overflow; they reach infinity.
        /// </summary>
        public static double Sum(this IEnumerable<double> source) => System.Linq.Enumerable.Sum(source);
        public static double Sum<TSource>(this IEnumerable<TSource> source, Func<TSource, double> selector) => System.Linq.Enumerable.Sum(source, selector);
        public static double Max(this IEnumerable<double> source) => System.Linq.Enumerable.Max(source);
        public static double Max<TSource>(this IEnumerable<TSource> source, Func<TSource, double> selector) => System.Linq.Enumerable.Max(source, selector);
        public static double Min(this IEnumerable<double> source) => System.Linq.Enumerable.Min(source);
        public static double Min<TSource>(this IEnumerable<TSource> source, Func<TSource, double> selector) => System.Linq.Enumerable.Min(source, selector);
        public static double Average<TSource>(this IEnumerable<TSource> source, Func<TSource, double> selector) => System.Linq.Enumerable.Average(source, selector);
        /// <summary>
        /// On an empty source this returns null when TResult is a reference or nullable type, and
        /// throws otherwise.
        /// </summary>
        public static TResult Max<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector) => System.Linq.Enumerable.Max(source, selector);
        public static TResult Min<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector) => System.Linq.Enumerable.Min(source, selector);
        public static IQueryable<TSource> AsQueryable<TSource>(this IEnumerable<TSource> source) => System.Linq.Queryable.AsQueryable(source);
        /// <summary>
        /// For an IQueryable source, this overload is picked over the Func one, and the key is
        /// passed as an expression tree.
        /// </summary>
        public static IOrderedQueryable<TSource> OrderBy<TSource, TKey>(this IQueryable<TSource> source, System.Linq.Expressions.Expression<Func<TSource, TKey>> keySelector) => System.Linq.Queryable.OrderBy(source, keySelector);
    }
}
