/*
 * Position holder that builds a view model from one position among many and copies positions.
 */
using Velvotra.Messages.Entities;
using System.Collections.Generic;

namespace Velvotra.Common.WPF.Tools.ViewModels
{
    public interface IMultiPositionHolder : IPositionHolder
    {
        PositionVM GetMultiPosition(Position position, List<Position> positions);

        List<Position> CopyPositions();
    }
}
