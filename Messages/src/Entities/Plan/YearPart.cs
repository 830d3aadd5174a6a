/*
 * Immutable pair of a year and its share. Both values are fixed at construction, and their types
 * are chosen by the caller.
 */
namespace Velvotra.Messages.Entities.Plan
{
    /// <summary>
    /// Доля (сумма) за год
    /// </summary>
    public class YearPart<TYear, TPart>
    {
        public TYear Year { get; }

        public TPart Part { get; }

        public YearPart(TYear year, TPart part)
        {
            Year = year;
            Part = part;
        }
    }
}
