/*
 * Visibility and edit rules for editing several positions at once. Per-position fields such as
 * quantity, sum, multiplicity, recipient and purchase code are hidden. The highlighting controls
 * are shown, and indicators follow a parameter. Both classes take the multi-position view model as
 * EditObjectData, and the edit rules are the base ones unchanged.
 */
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Tools.ViewModels {
  public class MultiPositionVisibilityTools : PositionVisibilityTools {
    public override bool Quantity {
      get { return false; }
    }

    public override bool DeliveryWorksQuantity {
      get { return false; }
    }

    public override bool IsParent {
      get { return false; }
    }

    public override bool Sum {
      get { return false; }
    }

    public override bool Multiplicity {
      get { return false; }
    }

    public override bool Recipient {
      get { return false; }
    }

    public override bool PurchaseCode {
      get { return false; }
    }

    public override bool Highlighting {
      get { return true; }
    }

    public override bool Indicators {
      // Read on every get, so a changed parameter takes effect on the next binding refresh.
      get { return Parameters.Instance["UseCoopCompTemplatePosIndicators"]; }
    }

    public MultiPositionVisibilityTools(MultiPositionVM pos) {
      EditObjectData = pos;
    }
  }

  public class MultiPositionEditTools : PositionAllowEditTools {
    public MultiPositionEditTools(MultiPositionVM pos) {
      EditObjectData = pos;
    }
  }
}
