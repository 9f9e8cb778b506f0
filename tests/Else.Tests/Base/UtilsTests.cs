/*
 * Exercises the string, date, job-queue and version helpers with xUnit; each test builds its own
 * objects, so nothing is shared between them. The job-queue test waits on synchronization
 * primitives with a five-second timeout, so a job that never runs fails the test instead of
 * hanging it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Else.Base.Utils;
using Xunit;

namespace Else.Tests.Base
{
    public class UtilsTests
    {
        [Fact]
        public void MessageListsJoinOnlyFilledParts()
        {
            // The empty part is dropped, the last two filled parts are joined with the word, and
            // the rest with the separator.
            Assert.Equal("E1, E2 oder E3", CSUtils.Concat(", ", "oder", "E1", "", "E2", "E3"));
            // A single part comes back without any separator or word.
            Assert.Equal("E1", CSUtils.Concat(", ", "oder", "E1"));
            // The null part is skipped, so only one space appears.
            Assert.Equal("Max Muster", CSUtils.Join(" ", "Max", null, "Muster"));
            // Version here is the nested class, not System.Version, so the lambda points at its
            // Name property.
            Assert.Equal("Name", CSUtils.PN(() => new Version().Name));
        }

        [Fact]
        public void PartialDatesStandForTheirWholePeriod()
        {
            var date = new DateTime(2020, 2, 14);

            // 2020 is a leap year, so a month-and-year format ends on February 29.
            Assert.Equal(new DateTime(2020, 2, 29), DateTimeFormatHelper.GetEndDate(date, "mmyyyy"));
            Assert.Equal(new DateTime(2020, 1, 1), DateTimeFormatHelper.GetStartDate(date, "yyyy"));
            // A format with a day already names one day, so the date is unchanged.
            Assert.Equal(date, DateTimeFormatHelper.GetEndDate(date, "ddmmyyyy"));
            // The escaped slash still counts as a month-and-year format, so the period starts on
            // the first of the month.
            Assert.Equal(new DateTime(2020, 2, 1), DateTimeFormatHelper.GetStartDate(date, @"MM\/yyyy"));
            Assert.Equal("02/2020", DateTimeFormatHelper.GetDateFormatStringOrDefault(date, "mmyyyy", "_"));
            Assert.Equal("_", DateTimeFormatHelper.GetDateFormatStringOrDefault(null, "yyyy", "_"));
        }

        [Fact]
        public void JobQueueRunsEveryJobInTheBackground()
        {
            var queue = new JobQueue { MaxThreads = 2, SleepMs = 0 };
            int done = 0;
            // Each of the 20 jobs signals once, so Wait succeeds only after every job has run.
            using (var all = new CountdownEvent(20))
            {
                for (int i = 0; i < 20; i++)
                {
                    queue.Enqueue(() => { Interlocked.Increment(ref done); all.Signal(); });
                }

                Assert.True(all.Wait(5000));
            }

            Assert.Equal(20, done);

            var single = new JobQueue();
            using (var after = new ManualResetEventSlim())
            {
                // The throwing job must not stop the queue, because the next job still has to set
                // the event.
                single.Enqueue(() => throw new InvalidOperationException());
                single.Enqueue(after.Set);
                Assert.True(after.Wait(5000));
            }
        }

        [Fact]
        public void VersionsSortAscendingAndEqualVersionsHashAlike()
        {
            var versions = new List<Else.Base.Types.Version> { new Else.Base.Types.Version("1.10"), new Else.Base.Types.Version("1.2"), new Else.Base.Types.Version("1.9.1") };
            // 1.10 must follow 1.9.1, so parts compare as numbers, not as text.
            versions.Sort();
            Assert.Equal(new[] { "1.2", "1.9.1", "1.10" }, versions.Select(v => v.ToString()).ToArray());
            // Any version compares greater than null.
            Assert.Equal(1, new Else.Base.Types.Version("1.0").CompareTo(null));

            var known = new HashSet<Else.Base.Types.Version> { new Else.Base.Types.Version("1.2") };
            // 1.2.0 must equal 1.2 and hash alike, or the set would not find it.
            Assert.Contains(new Else.Base.Types.Version("1.2.0"), known);
        }

        /// <summary>
        /// It shadows System.Version inside this class, which is why the other test writes out the
        /// full type name.
        /// </summary>
        private class Version
        {
            public string Name { get; set; }
        }
    }
}
