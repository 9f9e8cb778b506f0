/*
 * Checks YearMonthRanges set operations month by month: subtraction, union, intersection,
 * inversion, Fill and RemoveGaps. Every input and expected set is built through the Ranges helper.
 */
using Else.Base.Types;
using Xunit;

namespace Else.Tests.Base
{
    public class YearMonthRangesTests
    {
        /// <summary>
        /// Adds each (from year, from month, to year, to month) tuple in order; both ends count as
        /// covered, as the expected results below show.
        /// </summary>
        private static YearMonthRanges Ranges(params (int fy, int fm, int ty, int tm)[] ranges)
        {
            var result = new YearMonthRanges();
            foreach (var r in ranges)
            {
                result.Add(new YearMonth(r.fy, r.fm), new YearMonth(r.ty, r.tm));
            }

            return result;
        }

        [Fact]
        public void ResidenceGapsAreTheInversionWithinThePeriod()
        {
            var period = Ranges((2010, 1, 2019, 12));
            var residences = Ranges((2010, 1, 2012, 6), (2012, 10, 2016, 12), (2016, 6, 2019, 12));

            // The first residence ends 2012-06 and the second starts 2012-10, which leaves 2012-07
            // to 2012-09. The third overlaps the second, so it adds no gap.
            var gaps = period.Subtraction(residences);

            Assert.Equal(Ranges((2012, 7, 2012, 9)), gaps);
        }

        [Fact]
        public void UnionNormalizesOverlapsAndAdjacentRanges()
        {
            // 2011-05 and 2011-06 are adjacent, so the two ranges merge into one. 2011-01..2011-02
            // already lies inside the first range.
            var union = Ranges((2010, 1, 2011, 5)).Union(Ranges((2011, 6, 2012, 1), (2011, 1, 2011, 2)));

            Assert.Equal(Ranges((2010, 1, 2012, 1)), union);
            Assert.Equal(Ranges((2011, 6, 2011, 12)), Ranges((2011, 1, 2011, 12)).Intersection(Ranges((2011, 6, 2013, 1))));
            Assert.Empty(Ranges((2011, 1, 2011, 12), (2011, 3, 2011, 4)).Intersection(Ranges((2012, 1, 2012, 12))));
        }

        [Fact]
        public void InversionOfNothingIsEverything()
        {
            var all = new YearMonthRanges().Inversion();

            Assert.Single(all);
            Assert.Equal(YearMonthRange.MinMonthCount, all[0].FromMonthCount);
            Assert.Equal(YearMonthRange.MaxMonthCount, all[0].ToMonthCount);
            Assert.Empty(all.Inversion());
        }

        [Fact]
        public void FillJoinsCloseRangesAndRemoveGapsDropsShortOnes()
        {
            var missing = Ranges((2010, 1, 2010, 2), (2010, 4, 2010, 4), (2011, 1, 2011, 3));

            // Fill(2) closes the one-month hole at 2010-03 but not the eight months from 2010-05
            // to 2010-12. RemoveGaps(2) drops the two-month and one-month ranges and keeps the
            // three-month one.
            Assert.Equal(Ranges((2010, 1, 2010, 4), (2011, 1, 2011, 3)), missing.Fill(2));
            Assert.Equal(missing, missing.Fill(0));
            Assert.Equal(Ranges((2011, 1, 2011, 3)), missing.RemoveGaps(2));
        }
    }
}
