/*
 * Lets several positions be edited at once through one representative position. The base view
 * model edits that position, and on commit the fields marked in HighlightedFields are copied from
 * it into every stored position. SetHighlighting chooses which fields those are.
 */
using System.Collections.Generic;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Tools.ViewModels {
  public class MultiPositionVM : PositionVM {
    public override string Title {
      get { return "Редактирование нескольких позиций"; }
    }

    private readonly List<Position> _positions = new List<Position>();

    public MultiPositionVM(Position position, IMultiPositionHolder holder, IPositionDictionaries dictionaries,
      List<Position> positions)
      : base(position, holder, dictionaries) {
      // Swaps in the multi-position tools; the positions list is still empty at this point.
      InitTools();

      // AddRange copies the references, so later changes to the caller's list do not reach this
      // one.
      _positions.AddRange(positions);
    }

    protected sealed override void InitTools() {
      _allowEditTools = new MultiPositionEditTools(this);
      _visibilityTools = new MultiPositionVisibilityTools(this);

      // Bindings reread AllowEdit because the edit tools were just replaced.
      OnPropertyChanged("AllowEdit");
    }

    public override GetReferencePriceDictionaryDelegate GetReferencePriceDictionary {
      get { return ServerProxyCommon.Instance.GetReferencePriceIntervals; }
    }

    public void SetHighlighting(PositionFields fields) {
      fields.CopyTo(HighlightedFields);
      // Refreshes visibility bindings, since Highlighting and the shown fields depend on the
      // highlighted set.
      OnPropertyChanged("VisibilityTools");
    }

    public List<Position> GetPositions() {
      return _positions;
    }

    public override void CommitChanges(Position positionOriginal) {
      // Runs the single-position commit first, then pushes only the highlighted fields into each
      // stored position.
      base.CommitChanges(positionOriginal);
      foreach (var position in _positions) {
        PositionManipulation.CopyTo(positionOriginal, position, HighlightedFields);
      }
    }
  }
}
