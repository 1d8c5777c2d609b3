using GalneZo.Domain.Constant;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalneZo.Domain.Models.DatabaseModels.DrillModels
{
    public sealed record DrillCandidate(long QuestionId, long ExaminationId, long? TopicId, bool Seen);

    /// <summary>
    /// Which questions make a day's drill. Objective types only: a drill must mark itself the moment
    /// the learner answers — no model on the critical path, no network — and a flight answers most of it offline.
    /// </summary>
    public static class DrillPicker
    {
        /// <summary>
        /// The questions of a paper a drill may use on their own: every objective question that does not
        /// follow a stimulus card (passage, recording, audio, video) within its section. A demarcator starts
        /// a new section.
        /// </summary>
        public static List<long> Standalone(IEnumerable<(long Id, long Type)> paperInOrder)
        {
            List<long> picked = new List<long>();
            // This is set by a stimulus card and cleared only by a demarcator: Q1, Passage, Q2,
            // Demarcator, Q3 gives Q1 and Q3.
            bool pastStimulus = false;
            foreach ((long id, long type) in paperInOrder)
            {
                if (DrillRules.Stimuli.Contains(type))
                {
                    pastStimulus = true;
                    continue;
                }
                if (type == QuestionTypeConstant.QuestionDemacator)
                {
                    pastStimulus = false;
                    continue;
                }
                // Non-objective questions are skipped but leave the section state as it was.
                if (!pastStimulus && DrillRules.Types.Contains(type))
                {
                    picked.Add(id);
                }
            }
            return picked;
        }

        /// <summary>
        /// Up to eight, in order: reviews that are due (at most three), then questions on this learner's
        /// weakest topics (about half of what is left), then unseen questions across the body, then anything
        /// left. Weak questions are ordered unseen first.
        /// </summary>
        public static List<long> Pick(
            int seed,
            IReadOnlyList<long> dueReviews,
            IReadOnlyList<DrillCandidate> candidates,
            IReadOnlyDictionary<long, int> weakTopics,
            int size = DrillRules.Size)
        {
            // The same seed gives the same shuffle, so rebuilding a day's drill from the same
            // inputs gives the same questions.
            Random random = new Random(seed);
            // Duplicate reviews count once, and the first three in the given order are kept.
            var picked = dueReviews.Distinct().Take(DrillRules.MaxReviews).ToList();

            var ordered = candidates
                .Where(c => !picked.Contains(c.QuestionId))
                .GroupBy(c => c.QuestionId)
                .Select(g => g.First())
                .OrderBy(c => random.Next())
                .ToList();

            // This is half of what is left, rounded up: with three reviews, (8 − 3 + 1) / 2 = 3;
            // with none, it is 4.
            int weakShare = (size - picked.Count + 1) / 2;
            var weak = weakTopics
                .Where(t => t.Value > 0)
                .OrderByDescending(t => t.Value)
                .Select(t => t.Key)
                .Take(3)
                .ToHashSet();

            void Fill(IEnumerable<DrillCandidate> from, int upTo)
            {
                // Each call adds at most upTo and never takes the drill past size.
                int cap = Math.Min(size, picked.Count + upTo);
                foreach (var c in from.ToList())
                {
                    if (picked.Count >= cap) return;
                    if (picked.Contains(c.QuestionId)) continue;
                    picked.Add(c.QuestionId);
                }
            }

            // False sorts before true and the sort is stable, so unseen weak questions come first
            // and each group keeps its shuffled order.
            Fill(ordered.Where(c => (c.TopicId.HasValue && weak.Contains(c.TopicId.Value))).OrderBy(c => c.Seen), weakShare);

            Fill(ordered.Where(c => !c.Seen), size);
            // Too few candidates leave the drill shorter than size.
            Fill(ordered, size);

            return picked;
        }

        /// <summary>The learner's day, numbered — stable inside a day, different tomorrow.</summary>
        public static int Seed(long userId, long bodyId, DateTime day) =>
            (int)((userId * 7919) ^ (bodyId * 104729) ^ (day.Year * 10000 + day.Month * 100 + day.Day));
    }
}
