/*
 * Presents a position to the substantiation views. It wraps either a concrete Position or any
 * ISubstantiationPosition, and each constructor fills only one of the two and leaves the other
 * null. Every read-only property reads through to whichever object is set, preferring _position.
 * This means values are never copied and always reflect the wrapped object's current state. The
 * cast in each getter compiles only because Position converts to ISubstantiationPosition. Each
 * getter throws a NullReferenceException if the constructor received null. ByAnotherMethod is
 * fixed at construction, while ByThisMethod can be toggled by the view.
 */
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.PriceSubstantiations.Models
{
    public class SubstantiationPositionModel
    {
        private readonly Position _position;
        private readonly ISubstantiationPosition _substantiatioPosition;

        public int Id
        {
            get
            {
                var source = _position ?? (ISubstantiationPosition)_substantiatioPosition;
                return source.Id;
            }
        }

        public string Name
        {
            get
            {
                var source = _position ?? (ISubstantiationPosition)_substantiatioPosition;
                return source.Name;
            }
        }

        public decimal? Quantity
        {
            get
            {
                var source = _position ?? (ISubstantiationPosition)_substantiatioPosition;
                return source.Quantity;
            }
        }

        /// <summary>
        /// Settable flag for whether this method substantiates the position. It is independent of
        /// ByAnotherMethod, so both can be true.
        /// </summary>
        public bool ByThisMethod { get; set; }

        public bool ByAnotherMethod { get; private set; }

        public string EnumName
        {
            get
            {
                var source = _position ?? (ISubstantiationPosition)_substantiatioPosition;
                return source.EnumName;
            }
        }

        public string OkpdDisplayName
        {
            get
            {
                var source = _position ?? (ISubstantiationPosition)_substantiatioPosition;
                return source.OkpdDisplayName;
            }
        }

        public string MedicamentalFormName
        {
            get
            {
                var source = _position ?? (ISubstantiationPosition)_substantiatioPosition;
                return source.MedicamentalFormName;
            }
        }

        public string DosageGrlsValue
        {
            get
            {
                var source = _position ?? (ISubstantiationPosition)_substantiatioPosition;
                return source.DosageGrlsValue;
            }
        }

        public int? MnnId
        {
            get
            {
                var source = _position ?? (ISubstantiationPosition)_substantiatioPosition;
                return source.MnnId;
            }
        }

        public string MnnName
        {
            get
            {
                var source = _position ?? (ISubstantiationPosition)_substantiatioPosition;
                return source.MnnName;
            }
        }

        /// <summary>
        /// Leaves _substantiatioPosition null, so all reads go to the Position.
        /// </summary>
        public SubstantiationPositionModel(Position position, bool byAnotherMethod)
        {
            _position = position;
            ByAnotherMethod = byAnotherMethod;
        }

        /// <summary>
        /// Leaves _position null, so all reads fall through to this interface instance.
        /// </summary>
        public SubstantiationPositionModel(ISubstantiationPosition position, bool byAnotherMethod)
        {
            _substantiatioPosition = position;
            ByAnotherMethod = byAnotherMethod;
        }
    }
}
