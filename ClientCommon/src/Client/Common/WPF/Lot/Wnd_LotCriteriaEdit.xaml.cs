/*
 * Edits the evaluation criteria of one lot in a dialog window. A constructor loads the criteria
 * list and a mode number, either through ServerProxyCommon or from arrays passed in. fillsubitems
 * then resolves the ids of the group criteria and builds the header checkbox list, and
 * fillInitialData places each LotCriteria object into a checkbox Tag, text boxes and sub-criterion
 * controls. Because the Tags and the UC_CriteriaExpand controls hold the same objects the list
 * held, user edits land on them in place. On save, collectData clears _criteriaList and rebuilds
 * it from the checkboxes and sub-item lists, giving StateFlag 2 to unchecked criteria and 1 to
 * checked ones that had 2. After the duplicate-name check and the optional weight check,
 * SaveLotCriteria sends the list with the Comment and the same mode; fillsubitems must run before
 * fillInitialData because the latter walks the checkbox list the former creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages.Entities;
using System.Text.RegularExpressions;
using Velvotra.Common;

namespace Velvotra.Client.Common.WPF.Lot
{
    /// <summary>
    /// Логика взаимодействия для Wnd_LotCriteriaEdit.xaml
    /// </summary>
    public partial class Wnd_LotCriteriaEdit : DevExpress.Xpf.Core.DXWindow
    {
        /// <summary>
        /// Evaluated once, when the window object is created: the UseLotComment parameter chooses
        /// Visible or Collapsed. The auto-property raises no change notification of its own, so a
        /// later change to the parameter does not reach an open window.
        /// </summary>
        public Visibility LotCommentVisability { get; set; } = Parameters.Instance["UseLotComment"] ? Visibility.Visible : Visibility.Collapsed;
        /// <summary>
        /// Free-text comment for the whole criteria set. The loading constructors take it from the
        /// Message of the edit result, and save sends it back as the Message of
        /// LotCriteriaWithComment; it is backed by CommentProperty so it can take part in bindings.
        /// </summary>
        public string Comment
        {
            get { return (string)GetValue(CommentProperty); }
            set { SetValue(CommentProperty, value); }
        }
        /// <summary>
        /// Registered with empty metadata, so the value stays null until a constructor assigns the
        /// loaded message; the constructor that takes arrays does not assign it.
        /// </summary>
        public static readonly DependencyProperty CommentProperty = DependencyProperty.Register("Comment", typeof(string), typeof(Wnd_LotCriteriaEdit), new PropertyMetadata());

        /// <summary>
        /// Lot whose criteria are edited; only ID, Name and Summ are read here. The LotComp
        /// constructor keeps the caller's instance, while the other constructors build a fresh one
        /// from their arguments.
        /// </summary>
        private LotComp _lotComp;
        /// <summary>
        /// Working list of criteria. During loading it feeds SetSubItemsParentIds and
        /// fillCriteriaForm. collectData clears it and refills it with the objects held by checkbox
        /// Tags and sub-item controls, so after any save attempt it reflects the form rather than
        /// the load. It must not be null when fillsubitems runs, because Find is called on it.
        /// </summary>
        private List<Velvotra.Messages.Entities.LotCriteria> _criteriaList;
        /// <summary>
        /// Value that sub-criteria of the quality criterion carry in Parent. It starts at 3 and
        /// keeps 3 when the loaded list has no QualityCritreria entry; otherwise
        /// SetSubItemsParentIds replaces it with that entry's CriteriaId.
        /// </summary>
        private int _qualityCritreriaId = 3;
        /// <summary>
        /// Parent ids of the other group criteria. Unless an initializer gives them another start
        /// value, they are 0 and change only when SetSubItemsParentIds finds the matching short
        /// name.
        /// </summary>
        private int _participantMaterialResourcesCriteriaId;
        private int _participantExperienceCritreriaId;
        private int _participantBusinessReputationCritreriaId;
        private int _participantWorkforceResourcesCritreriaId;
        /// <summary>
        /// Starts at 4 and is replaced by the CriteriaId of the ParticipantQualificationCritreria
        /// entry when the loaded list has one.
        /// </summary>
        private int _participantQualificationCritreriaId = 4;
        private int _deliveryDateCritreriaId;
        private int _qualityAssuranceDateCritreriaId;
        private int _operatingCostsCritreriaId;

        /// <summary>
        /// Default criteria set, obtained through GetDefaultLotCriteriaSet or passed in as an
        /// array, kept as a list.
        /// </summary>
        private List<Velvotra.Messages.Entities.LotCriteria> _defaultCriteriaList;

        /// <summary>
        /// Mode number passed unchanged to GetLotCriteriaForEdit, GetDefaultLotCriteriaSet and
        /// SaveLotCriteria. The constructors set it to 0, 1 or 2, and the weight check on save
        /// depends on it being 0; the parameterless constructor alone leaves the default 0.
        /// </summary>
        private int mode;

        /// <summary>
        /// The thirteen header checkboxes of the top-level criteria, created by fillsubitems.
        /// fillInitialData walks this list to set check states and to give a placeholder Tag to
        /// every box no loaded criterion claimed.
        /// </summary>
        List<CheckBox> _checkBoxes;
        /// <summary>
        /// Order-lot ids passed to two of the constructors, stored as given.
        /// </summary>
        List<int> _orderlots = new List<int>();
        /// <summary>
        /// One list of sub-criterion controls per group criterion. fillCriteriaForm and the add
        /// buttons append to them, fillInitialData sets their check state, and collectData turns
        /// them back into criteria. No code shown removes a control, so the lists only grow while
        /// the window is open.
        /// </summary>
        List<UC_CriteriaExpand> _participantQualificationSubItems = new List<UC_CriteriaExpand> { };
        List<UC_CriteriaExpand> _qualityCritreriaSubItems = new List<UC_CriteriaExpand>();
        List<UC_CriteriaExpand> _participantMaterialResourcesSubItems = new List<UC_CriteriaExpand>();
        List<UC_CriteriaExpand> _participantExperienceSubItems = new List<UC_CriteriaExpand>();
        List<UC_CriteriaExpand> _participantBusinessReputationSubItems = new List<UC_CriteriaExpand>();
        List<UC_CriteriaExpand> _participantWorkforceResourcesSubItems = new List<UC_CriteriaExpand>();
        List<UC_CriteriaExpand> _deliveryDateSubItems = new List<UC_CriteriaExpand>();
        List<UC_CriteriaExpand> _qualityAssuranceDateSubItems = new List<UC_CriteriaExpand>();
        List<UC_CriteriaExpand> _operatingCostsSubItems = new List<UC_CriteriaExpand>();

        /// <summary>
        /// Builds the XAML control tree. Every other constructor chains here first, so the named
        /// controls exist before anything is written into them.
        /// </summary>
        public Wnd_LotCriteriaEdit()
        {
            InitializeComponent();

            // Without the UseCustomCriteria parameter, the seven add buttons of the participant,
            // date and operating-cost groups collapse to zero height. The add buttons of the
            // quality and participant-qualification groups are not touched here.
            if (!Parameters.Instance["UseCustomCriteria"]) 
            {
                b_AddNewParticipantMaterialResourcesCriteria.Height = 0;
                b_AddNewParticipantExperienceCriteria.Height = 0;
                b_AddNewParticipantBusinessReputationCriteria.Height = 0;
                b_AddNewParticipantWorkforceResourcesCriteria.Height = 0;
                b_AddNewDeliveryDateCriteria.Height = 0;
                b_AddNewQualityAssuranceDateCriteria.Height = 0;
                b_AddNewOperatingCostsCriteria.Height = 0;
            }
        }

        /// <summary>
        /// Mode 1 editor for an existing LotComp. The lot's own ID loads both the editable set and
        /// the default set. Summ must hold a value, because .Value is read for the price label.
        /// </summary>
        public Wnd_LotCriteriaEdit(LotComp lc)
            : this()
        {
            this.mode = 1;

            this._lotComp = lc;
            // The "C" format uses the currency pattern of the current culture, so the label text
            // depends on the machine's regional settings.
            label_OfferPrice.Content = string.Format("НМЦ лота {0} рублей", this._lotComp.Summ.Value.ToString("C"));
            this.Title = this._lotComp.Name;

            // The edit call returns the criteria list and the stored comment together. With a null
            // result, the null-conditional reads leave both _criteriaList and Comment null, and
            // the later Find in SetSubItemsParentIds then has no list to search.
            var result = ServerProxyCommon.Instance.GetLotCriteriaForEdit(lc.ID, this.mode);
            this._criteriaList = result?.Collection;
            Comment =  result?.Message;

            // ToList is called directly on the proxy result, so the default set must come back
            // non-null.
            this._defaultCriteriaList = ServerProxyCommon.Instance.GetDefaultLotCriteriaSet(lc.ID, this.mode).ToList();
            // Resolves the parent ids and builds the checkbox list for this window.
            fillsubitems();
        }

        /// <summary>
        /// Mode 1 editor fed entirely by the caller: the criteria and the defaults come from the
        /// two arrays, and no proxy call is made. Both arrays must be non-null because ToList is
        /// called on them. The form is filled at once through fillInitialData.
        /// </summary>
        public Wnd_LotCriteriaEdit(int lot_id, string lotName, decimal sum, List<int> orderlots, bool allowEdit, Velvotra.Messages.Entities.LotCriteria[] crits, Velvotra.Messages.Entities.LotCriteria[] defaultcrits)
            : this()
        {
            this.mode = 1;

            this._lotComp = new LotComp();
            this._lotComp.ID = lot_id;
            this._lotComp.Name = lotName;


            // A decimal argument is assigned to Summ, so the .Value read for the label below
            // always finds a value in this constructor.
            this._lotComp.Summ = sum;

            this._orderlots = orderlots;

            label_OfferPrice.Content = string.Format("НМЦ лота {0} рублей", this._lotComp.Summ.Value.ToString("C"));
            this.Title = this._lotComp.Name;

            // ToList copies the array into a new list, but the LotCriteria objects inside are the
            // caller's, so form edits and StateFlag changes reach the caller's array elements.
            this._criteriaList = crits.ToList();
            this._defaultCriteriaList = defaultcrits.ToList();

            // Order matters here: fillsubitems creates _checkBoxes and resolves the parent ids,
            // and fillInitialData and its call to fillCriteriaForm depend on both.
            fillsubitems();
            fillInitialData();
        }

        /// <summary>
        /// Mode 0 editor. It loads both criteria sets through the proxy for the given lot id, and
        /// allowEdit switches the dg_buttons panel on or off.
        /// </summary>
        public Wnd_LotCriteriaEdit(int lot_id, string lotName, decimal sum, List<int> orderlots, bool allowEdit)
            : this()
        {
            this.mode = 0;

            this._lotComp = new LotComp();
            this._lotComp.ID = lot_id;
            this._lotComp.Name = lotName;
            this._lotComp.Summ = sum;

            this._orderlots = orderlots;

            label_OfferPrice.Content = string.Format("НМЦ лота {0} рублей", this._lotComp.Summ.Value.ToString("C"));
            this.Title = this._lotComp.Name;

            // Same null-conditional handling as the LotComp constructor: a null result leaves
            // _criteriaList and Comment null.
            var result = ServerProxyCommon.Instance.GetLotCriteriaForEdit(_lotComp.ID, this.mode);
            this._criteriaList = result?.Collection;
            Comment = result?.Message;

            this._defaultCriteriaList = ServerProxyCommon.Instance.GetDefaultLotCriteriaSet(_lotComp.ID, this.mode).ToList();
            fillsubitems();
            // allowEdit is applied last, and only to dg_buttons.
            this.dg_buttons.IsEnabled = allowEdit;
        }

        /// <summary>
        /// Mode 2 editor for a lot given without a sum. Summ is set to 0 and the price label is
        /// left empty instead of formatted. Both sets are then loaded through the proxy and the
        /// form is filled at once.
        /// </summary>
        public Wnd_LotCriteriaEdit(int lot_id, string lotName, bool allowEdit)
            : this()
        {
            this.mode = 2;

            this._lotComp = new LotComp();
            this._lotComp.ID = lot_id;
            this._lotComp.Name = lotName;
            // Zero keeps Summ non-null, but this constructor never formats it for the label.
            this._lotComp.Summ = 0;

            label_OfferPrice.Content = "";
            this.Title = this._lotComp.Name;

            // The lot id and mode 2 select which criteria the proxy returns; a null result leaves
            // _criteriaList null before fillsubitems runs.
            var result = ServerProxyCommon.Instance.GetLotCriteriaForEdit(_lotComp.ID, this.mode);
            this._criteriaList = result?.Collection;
            Comment = result?.Message;

            this._defaultCriteriaList = ServerProxyCommon.Instance.GetDefaultLotCriteriaSet(_lotComp.ID, this.mode).ToList();
            fillsubitems();
            // Runs after fillsubitems, which has already built the checkbox list and resolved the
            // parent ids.
            fillInitialData();
            this.dg_buttons.IsEnabled = allowEdit;
        }


        private void lockform()
        {

        }

        /// <summary>
        /// Finds the CriteriaId of each of the nine group criteria by short name, so sub-criteria
        /// can be tied to their group through Parent. Find guards each First call, so a missing
        /// name leaves the field unchanged instead of throwing. When several entries share a short
        /// name, Find and First both pick the first in list order. Example: an entry with
        /// CriteriaShortName "DeliveryDate" and CriteriaId 57 sets _deliveryDateCritreriaId to 57.
        /// </summary>
        private void SetSubItemsParentIds()
        {
            // When this entry is missing the quality id stays 3, and the qualification id below
            // stays 4.
            if (this._criteriaList.Find(lc => lc.CriteriaShortName == "QualityCritreria") != null)
            {
                this._qualityCritreriaId = this._criteriaList.First(lc => lc.CriteriaShortName == "QualityCritreria").CriteriaId;
            }

            if (this._criteriaList.Find(lc => lc.CriteriaShortName == "ParticipantQualificationCritreria") != null)
            {
                this._participantQualificationCritreriaId = this._criteriaList.First(lc => lc.CriteriaShortName == "ParticipantQualificationCritreria").CriteriaId;
            }

            // The seven remaining lookups follow the same guard-then-First pattern for the
            // participant, date and operating-cost groups.
            if (this._criteriaList.Find(lc => lc.CriteriaShortName == "ParticipantMaterialResources") != null)
            {
                this._participantMaterialResourcesCriteriaId = this._criteriaList
                    .First(lc => lc.CriteriaShortName == "ParticipantMaterialResources")
                    .CriteriaId;
            }

            if (this._criteriaList.Find(lc => lc.CriteriaShortName == "ParticipantExperience") != null)
            {
                this._participantExperienceCritreriaId = this._criteriaList
                    .First(lc => lc.CriteriaShortName == "ParticipantExperience")
                    .CriteriaId;
            }

            if (this._criteriaList.Find(lc => lc.CriteriaShortName == "ParticipantBusinessReputation") != null)
            {
                this._participantBusinessReputationCritreriaId = this._criteriaList
                    .First(lc => lc.CriteriaShortName == "ParticipantBusinessReputation")
                    .CriteriaId;
            }

            if (this._criteriaList.Find(lc => lc.CriteriaShortName == "ParticipantWorkforceResources") != null)
            {
                this._participantWorkforceResourcesCritreriaId = this._criteriaList
                    .First(lc => lc.CriteriaShortName == "ParticipantWorkforceResources")
                    .CriteriaId;
            }

            if (this._criteriaList.Find(lc => lc.CriteriaShortName == "DeliveryDate") != null)
            {
                this._deliveryDateCritreriaId = this._criteriaList
                    .First(lc => lc.CriteriaShortName == "DeliveryDate")
                    .CriteriaId;
            }

            if (this._criteriaList.Find(lc => lc.CriteriaShortName == "QualityAssuranceDate") != null)
            {
                this._qualityAssuranceDateCritreriaId = this._criteriaList
                    .First(lc => lc.CriteriaShortName == "QualityAssuranceDate")
                    .CriteriaId;
            }

            if (this._criteriaList.Find(lc => lc.CriteriaShortName == "OperatingCosts") != null)
            {
                this._operatingCostsCritreriaId = this._criteriaList
                    .First(lc => lc.CriteriaShortName == "OperatingCosts")
                    .CriteriaId;
            }
        }

        /// <summary>
        /// Prepares the form and must run before fillInitialData. It resolves the parent ids first,
        /// so that fillCriteriaForm's sub-criterion branch and the add buttons use real ids. It
        /// then collapses the ten indicator controls and creates a new _checkBoxes list, so a
        /// repeated call replaces the list instead of adding duplicates.
        /// </summary>
        private void fillsubitems()
        {
            SetSubItemsParentIds();
            // A single chained assignment sets all ten controls to Collapsed. fillCriteriaForm
            // still hands LotCriteria objects to these controls; collapsing only hides them.
            WorkForceQualification.Visibility = ParticipantExperience.Visibility = ParticipantMaterialResources.Visibility = ParticipantWorkforceResources.Visibility = ParticipantBusinessReputation.Visibility = GoodsQuality.Visibility = FunctionalProperties.Visibility = CorrespondingEnvironmentalStandards.Visibility = DeliveryDate.Visibility = QualityAssuranceDate.Visibility = Visibility.Collapsed;

            // These thirteen boxes are exactly the ones fillInitialData checks for a Tag. Any box
            // still without a Tag gets a placeholder there, which lets collectData read every Tag
            // as a LotCriteria.
            _checkBoxes = new List<CheckBox>();
            _checkBoxes.Add(this.chb_OfferPrice);
            _checkBoxes.Add(this.chb_RepairCosts);
            _checkBoxes.Add(this.chb_LifeCycleCost);
            _checkBoxes.Add(this.chb_EnergyServiceCost);
            _checkBoxes.Add(this.chb_OperatingCosts);
            _checkBoxes.Add(this.chb_QualityCritreria);
            _checkBoxes.Add(this.chb_ParticipantQualificationCritreria);
            _checkBoxes.Add(this.chb_ParticipantMaterialResources);
            _checkBoxes.Add(this.chb_ParticipantExperience);
            _checkBoxes.Add(this.chb_ParticipantBusinessReputation);
            _checkBoxes.Add(this.chb_ParticipantWorkforceResources);
            _checkBoxes.Add(this.chb_DeliveryDate);
            _checkBoxes.Add(this.chb_QualityAssuranceDate);
        }

        /// <summary>
        /// Pushes the loaded criteria into the controls, then sets every check state from
        /// StateFlag: 1 means checked, and any other value means unchecked. _criteriaList must be
        /// non-null, because its Count is read first.
        /// </summary>
        public void fillInitialData()
        {
            // An empty list skips fillCriteriaForm. No Tag is then set, so every header checkbox
            // below gets a placeholder and stays unchecked.
            if (this._criteriaList.Count > 0)
            {
                fillCriteriaForm();
            }

            // A box without a Tag had no loaded criterion of its kind. The placeholder LotCriteria
            // with RowState Unchanged lets collectData and the header click handler cast the Tag
            // without a null check.
            foreach (CheckBox chb in _checkBoxes)
            {
                if (chb.Tag == null)
                {
                    chb.IsChecked = false;
                    chb.Tag = new Messages.Entities.LotCriteria() {RowState = System.Data.DataRowState.Unchanged};
                }
                else
                {
                    // A loaded criterion is checked only when its StateFlag is 1, and its expander
                    // body is then enabled to match. The placeholder branch above leaves the
                    // body's enabled state as it is.
                    chb.IsChecked = (chb.Tag as LotCriteria).StateFlag == 1;
                    (((chb.Parent as Grid).Parent as Expander).Content as Grid).IsEnabled = (bool)chb.IsChecked;
                }
            }

            // Sub-item controls follow the same StateFlag rule. A control whose LotCriteria is
            // null keeps the check state it was created with. All nine loops below are the same
            // except for the list they walk.
            foreach (UC_CriteriaExpand uc in this._participantQualificationSubItems)
            {
                if (uc.LotCriteria != null) uc.IsChecked = uc.LotCriteria.StateFlag == 1;
            }
            foreach (UC_CriteriaExpand uc in this._qualityCritreriaSubItems)
            {
                if (uc.LotCriteria != null) uc.IsChecked = uc.LotCriteria.StateFlag == 1;
            }

            foreach (UC_CriteriaExpand uc in this._participantMaterialResourcesSubItems)
            {
                if (uc.LotCriteria != null) uc.IsChecked = uc.LotCriteria.StateFlag == 1;
            }

            foreach (UC_CriteriaExpand uc in this._participantExperienceSubItems)
            {
                if (uc.LotCriteria != null) uc.IsChecked = uc.LotCriteria.StateFlag == 1;
            }

            foreach (UC_CriteriaExpand uc in this._participantBusinessReputationSubItems)
            {
                if (uc.LotCriteria != null) uc.IsChecked = uc.LotCriteria.StateFlag == 1;
            }

            foreach (UC_CriteriaExpand uc in this._participantWorkforceResourcesSubItems)
            {
                if (uc.LotCriteria != null) uc.IsChecked = uc.LotCriteria.StateFlag == 1;
            }

            foreach (UC_CriteriaExpand uc in this._deliveryDateSubItems)
            {
                if (uc.LotCriteria != null) uc.IsChecked = uc.LotCriteria.StateFlag == 1;
            }

            foreach (UC_CriteriaExpand uc in this._qualityAssuranceDateSubItems)
            {
                if (uc.LotCriteria != null) uc.IsChecked = uc.LotCriteria.StateFlag == 1;
            }

            foreach (UC_CriteriaExpand uc in this._operatingCostsSubItems)
            {
                if (uc.LotCriteria != null) uc.IsChecked = uc.LotCriteria.StateFlag == 1;
            }
        }

        /// <summary>
        /// Turns the stored CriteriaAddInfoType text back into check marks in the
        /// cb_OperatingCosts_AddInfoType list. Spaces and commas separate the numbers, and each
        /// number is an index into the list's Items. Example: "1, 3, " splits into "1", "", "3",
        /// "", ""; the blank pieces are skipped, and Items[1] and Items[3] are checked, which
        /// matches the text collectData writes when those two boxes are checked.
        /// </summary>
        private void parseAddInfoType(string addInfoType)
        {
            // A blank value returns before anything is cleared, so the check list keeps the states
            // it already has.
            if (string.IsNullOrWhiteSpace(addInfoType)) return;

            // All CheckBox items are cleared first, so afterwards only the indices named in the
            // text are checked; items that are not CheckBoxes are skipped.
            foreach (object item in cb_OperatingCosts_AddInfoType.Items)
            {
                if (item is CheckBox) (item as CheckBox).IsChecked = false;
            }

            // Splitting on both characters lets "1,3", "1 3" and "1, 3" all give the same two
            // indices.
            string[] splittedData = addInfoType.Split(new char[] { ' ', ',' });
            foreach (string data in splittedData)
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(data)) continue;
                    // Only indices 1 to 3 are applied; 0, 4 and negative numbers are ignored. A
                    // non-numeric piece throws FormatException, a piece beyond the int range
                    // throws OverflowException, and an item at a valid index that is not a
                    // CheckBox gives a null reference. The empty catch drops each of these and
                    // moves on to the next piece.
                    int index = Convert.ToInt32(data);
                    if (index >= 1 && index <= 3)
                    {
                        (cb_OperatingCosts_AddInfoType.Items[index] as CheckBox).IsChecked = true;
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Maps each loaded criterion to the controls of its kind by CriteriaShortName. The
        /// criterion object itself goes into the header checkbox Tag or the control's LotCriteria,
        /// so later edits and collectData work on the same instance. Names that match no case are
        /// treated as sub-criteria and placed under the group whose resolved id equals their
        /// Parent. A sub-criterion whose Parent matches no group id gets no control at all.
        /// </summary>
        private void fillCriteriaForm()
        {
            // The IsRalrolioKrai223 flag picks the layout. Without it, eight expanders collapse,
            // from exp_ParticipantMaterialResources through exp_OperatingCostsSubItems. With it,
            // the repair-cost, life-cycle and energy-service expanders collapse instead.
            if (!SystemUUID.IsRalrolioKrai223)
            {
                exp_ParticipantMaterialResources.Visibility = exp_ParticipantExperience.Visibility = exp_ParticipantBusinessReputation.Visibility = exp_ParticipantWorkforceResources.Visibility = exp_DeliveryDate.Visibility = exp_QualityAssuranceDate.Visibility = exp_OperatingCosts.Visibility = exp_OperatingCostsSubItems.Visibility = Visibility.Collapsed;
            }
            else
            {
                exp_RepairCosts.Visibility = exp_LifeCycleCost.Visibility = exp_EnergyServiceCost.Visibility = Visibility.Collapsed;
            }

            foreach (LotCriteria c in _criteriaList)
            {
                switch (c.CriteriaShortName)
                {
                    // Each header case stores the criterion in the checkbox Tag and shows
                    // CriteriaName, or a fixed fallback text when the name is null. Weight and
                    // comment are copied into text boxes; the weight goes through ToString, so a
                    // weight of 0 shows as "0" rather than as an empty box.
                    case "OfferPrice":
                        chb_OfferPrice.Tag = c;
                        chb_OfferPrice.Content = c.CriteriaName ?? "Цена контракта";
                        tb_ContractPrice_WeightingFactor.Text = c.Weighting_Factor.ToString();
                        tb_ContractPrice_Comment.Text = c.Comment;
                        break;
                    case "RepairCosts":
                        chb_RepairCosts.Tag = c;
                        chb_RepairCosts.Content = c.CriteriaName ?? "Расходы на эксплуатацию и ремонт товаров, использование результатов работ";
                        tb_RepairCosts_WeightingFactor.Text = c.Weighting_Factor.ToString();
                        tb_RepairCosts_Comment.Text = c.Comment;
                        break;
                    case "LifeCycleCost":
                        chb_LifeCycleCost.Tag = c;
                        chb_LifeCycleCost.Content = c.CriteriaName ?? "Стоимость жизненного цикла товара или созданного в результате выполнения работы объекта";
                        tb_LifeCycleCost_WeightingFactor.Text = c.Weighting_Factor.ToString();
                        tb_LifeCycleCost_Comment.Text = c.Comment;
                        break;
                    // Energy service copies no name, so its checkbox keeps the Content it was
                    // given in XAML.
                    case "EnergyServiceCost":
                        chb_EnergyServiceCost.Tag = c;
                        tb_EnergyServiceCost_WeightingFactor.Text = c.Weighting_Factor.ToString();
                        tb_EnergyServiceCost_Comment.Text = c.Comment;
                        break;
                    // Operating costs also restore the Value text and, through parseAddInfoType,
                    // the add-info check list.
                    case "OperatingCosts":
                        chb_OperatingCosts.Tag = c;
                        chb_OperatingCosts.Content = c.CriteriaName ?? "Расходы на эксплуатацию и ремонт товаров, использование результатов работ";
                        tb_OperatingCosts_WeightingFactor.Text = c.Weighting_Factor.ToString();
                        tb_OperatingCosts_Value.Text = c.Value;
                        this.parseAddInfoType(c.CriteriaAddInfoType);
                        tb_OperatingCosts_Comment.Text = c.Comment;
                        break;
                    // The quality header carries an indicator choice: HasIndicators selects one of
                    // two radio buttons. Only without indicators are MaxValue and either the
                    // rating-scale text or the best-offer combo filled. Example: HasIndicators
                    // false, UseRatingScale false and BestOfferType 2 select the third combo
                    // entry, and the rating-scale box keeps its previous text.
                    case "QualityCritreria":
                        chb_QualityCritreria.Tag = c;
                        chb_QualityCritreria.Content = c.CriteriaName ?? "Качественные, функциональные и экологические характеристики объекта закупки";
                        tb_QualityCritreria_WeightingFactor.Text = c.Weighting_Factor.ToString();
                        tb_QualityCritreria_Comment.Text = c.Comment;
                        rbQualityCritreria_HasIndicators.IsChecked = c.HasIndicators;
                        rbQualityCritreria_NoIndicators.IsChecked = !c.HasIndicators;
                        if (!c.HasIndicators)
                        {
                            tb_QualityCritreria_MaxValue.Text = c.MaxValue.ToString();
                            chb_QualityCritreria_UseRatingScale.IsChecked = c.UseRatingScale;
                            if (c.UseRatingScale)
                            {
                                tb_QualityCritreria_RatingScale.Text = c.RatingScale;
                            }
                            else
                            {
                                cmb_QualityCritreria_BestOfferType.SelectedIndex = c.BestOfferType;
                            }
                        }
                        break;
                    // These three kinds reach only the indicator controls that fillsubitems
                    // collapsed; no header checkbox takes them.
                    case "GoodsQuality":
                        GoodsQuality.LotCriteria = c;
                        break;
                    case "FunctionalProperties":
                        FunctionalProperties.LotCriteria = c;
                        break;
                    case "CorrespondingEnvironmentalStandards":
                        CorrespondingEnvironmentalStandards.LotCriteria = c;
                        break;
                    // Participant qualification repeats the quality case with its own radio
                    // buttons, maximum, rating scale and best-offer combo.
                    case "ParticipantQualificationCritreria":
                        chb_ParticipantQualificationCritreria.Tag = c;
                        chb_ParticipantQualificationCritreria.Content = c.CriteriaName ?? "Квалификация участников закупки";
                        tb_ParticipantQualificationCritreria_WeightingFactor.Text = c.Weighting_Factor.ToString();
                        tb_ParticipantQualificationCritreria_Comment.Text = c.Comment;
                        rbParticipantQualificationCritreria_HasIndicators.IsChecked = c.HasIndicators;
                        rbParticipantQualificationCritreria_NoIndicators.IsChecked = !c.HasIndicators;
                        if (!c.HasIndicators)
                        {
                            tb_ParticipantQualificationCritreria_MaxValue.Text = c.MaxValue.ToString();
                            chb_ParticipantQualificationCritreria_UseRatingScale.IsChecked = c.UseRatingScale;
                            if (c.UseRatingScale)
                            {
                                tb_ParticipantQualificationCritreria_RatingScale.Text = c.RatingScale;
                            }
                            else
                            {
                                cmb_ParticipantQualificationCritreria_BestOfferType.SelectedIndex = c.BestOfferType;
                            }
                        }
                        break;
                    case "WorkForceQualification":
                        WorkForceQualification.LotCriteria = c;
                        break;
                    // With IsRalrolioKrai223, this kind and the five that follow fill a header
                    // checkbox, weight and comment like the price criteria. Without the flag, the
                    // criterion only goes to its collapsed indicator control, so the header
                    // checkbox gets no Tag and fillInitialData later gives it a placeholder.
                    case "ParticipantExperience":
                        if (SystemUUID.IsRalrolioKrai223)
                        {
                            chb_ParticipantExperience.Tag = c;
                            chb_ParticipantExperience.Content = c.CriteriaName ?? "Опыт работы, связанный с предметом договора";
                            tb_ParticipantExperience_WeightingFactor.Text = c.Weighting_Factor.ToString();
                            tb_ParticipantExperience_Comment.Text = c.Comment;
                        }
                        else
                        {
                            ParticipantExperience.LotCriteria = c;
                        }
                        break;
                    case "ParticipantMaterialResources":
                        if (SystemUUID.IsRalrolioKrai223)
                        {
                            chb_ParticipantMaterialResources.Tag = c;
                            chb_ParticipantMaterialResources.Content = c.CriteriaName ?? "Наличие на праве собственности или ином праве оборудования и других материальных ресурсов";
                            tb_ParticipantMaterialResources_WeightingFactor.Text = c.Weighting_Factor.ToString();
                            tb_ParticipantMaterialResources_Comment.Text = c.Comment;
                        }
                        else
                        {
                            ParticipantMaterialResources.LotCriteria = c;
                        }
                        break;
                    case "ParticipantWorkforceResources":
                        if (SystemUUID.IsRalrolioKrai223)
                        {
                            chb_ParticipantWorkforceResources.Tag = c;
                            chb_ParticipantWorkforceResources.Content = c.CriteriaName ?? "Обеспеченность участника закупки трудовыми ресурсами ";
                            tb_ParticipantWorkforceResources_WeightingFactor.Text = c.Weighting_Factor.ToString();
                            tb_ParticipantWorkforceResources_Comment.Text = c.Comment;
                        }
                        else
                        {
                            ParticipantWorkforceResources.LotCriteria = c;
                        }
                        break;
                    case "ParticipantBusinessReputation":
                        if (SystemUUID.IsRalrolioKrai223)
                        {
                            chb_ParticipantBusinessReputation.Tag = c;
                            chb_ParticipantBusinessReputation.Content = c.CriteriaName ?? "Деловая репутация";
                            tb_ParticipantBusinessReputation_WeightingFactor.Text = c.Weighting_Factor.ToString();
                            tb_ParticipantBusinessReputation_Comment.Text = c.Comment;
                        }
                        else
                        {
                            ParticipantBusinessReputation.LotCriteria = c;
                        }
                        break;
                    case "DeliveryDate":
                        if (SystemUUID.IsRalrolioKrai223)
                        {
                            chb_DeliveryDate.Tag = c;
                            chb_DeliveryDate.Content = c.CriteriaName ?? "Срок поставки товаров, выполнения работ, оказания услуг";

                            tb_DeliveryDate_WeightingFactor.Text = c.Weighting_Factor.ToString();
                            tb_DeliveryDate_Comment.Text = c.Comment;
                        }
                        else
                        {
                            DeliveryDate.LotCriteria = c;
                        }
                        break;
                    case "QualityAssuranceDate":
                        if (SystemUUID.IsRalrolioKrai223)
                        {
                            chb_QualityAssuranceDate.Tag = c;
                            chb_QualityAssuranceDate.Content = c.CriteriaName ?? "Срок предоставляемых гарантий качества";
                            tb_QualityAssuranceDate_WeightingFactor.Text = c.Weighting_Factor.ToString();
                            tb_QualityAssuranceDate_Comment.Text = c.Comment;
                        }
                        else
                        {
                            QualityAssuranceDate.LotCriteria = c;
                        }
                        break;
                    // Any other short name is handled as a sub-criterion. The else-if chain
                    // compares Parent with the resolved ids in a fixed order, and the first equal
                    // id takes the item. If two group ids hold the same value, for example two
                    // groups left at 0, only the earlier group in the chain receives such items.
                    default:
                        if (c.Parent == _qualityCritreriaId)
                        {
                            // Each branch appends an auto-height row, puts the new control in the
                            // next-to-last row and moves the group's add button to the last row.
                            // Example: with 2 rows before, the grid gets a third row; the control
                            // goes to row 1 and b_AddNewCriteria to row 2, so the button stays
                            // below the newest control.
                            grid_QualityCritreria.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                            // DefaultCriteriaList is a snapshot of all loaded criteria with the
                            // same Parent, this one included, taken when the control is created.
                            UC_CriteriaExpand uc_critExpand = new UC_CriteriaExpand()
                            {
                                LotCriteria = c
                                                                       ,
                                DefaultCriteriaList = _criteriaList.Where(x => x.Parent == _qualityCritreriaId).ToList()
                            };

                            grid_QualityCritreria.Children.Add(uc_critExpand);
                            Grid.SetRow(uc_critExpand, grid_QualityCritreria.RowDefinitions.Count - 2);
                            Grid.SetRow(b_AddNewCriteria, grid_QualityCritreria.RowDefinitions.Count - 1);
                            this._qualityCritreriaSubItems.Add(uc_critExpand);
                        }
                        else if (c.Parent == _participantQualificationCritreriaId)
                        {
                            // Same row placement for participant-qualification sub-criteria, with
                            // b_AddNewQualificationCriteria moved to the last row.
                            grid_ParticipantQualificationCritreria.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                            UC_CriteriaExpand uc_critExpand = new UC_CriteriaExpand()
                            {
                                LotCriteria = c
                                                                       ,
                                DefaultCriteriaList = _criteriaList.Where(x => x.Parent == _participantQualificationCritreriaId).ToList()
                            };

                            grid_ParticipantQualificationCritreria.Children.Add(uc_critExpand);
                            Grid.SetRow(uc_critExpand, grid_ParticipantQualificationCritreria.RowDefinitions.Count - 2);
                            Grid.SetRow(b_AddNewQualificationCriteria, grid_ParticipantQualificationCritreria.RowDefinitions.Count - 1);
                            this._participantQualificationSubItems.Add(uc_critExpand);
                        }
                        else if (c.Parent == _participantMaterialResourcesCriteriaId)
                        {
                            // Same placement for material-resources sub-criteria. The expression
                            // spreads over several lines but does what the one-line forms above
                            // do.
                            grid_ParticipantMaterialResourcesCritreria
                                .RowDefinitions
                                .Add(new RowDefinition
                                {
                                    Height = GridLength.Auto
                                });

                            var uc_critExpand = new UC_CriteriaExpand
                            {
                                LotCriteria = c,
                                DefaultCriteriaList =
                                    this
                                        ._criteriaList
                                        .Where(x => x.Parent == this._participantMaterialResourcesCriteriaId)
                                        .ToList()
                            };

                            grid_ParticipantMaterialResourcesCritreria.Children.Add(uc_critExpand);
                            Grid.SetRow(uc_critExpand, grid_ParticipantMaterialResourcesCritreria.RowDefinitions.Count - 2);
                            Grid.SetRow(b_AddNewParticipantMaterialResourcesCriteria, grid_ParticipantMaterialResourcesCritreria.RowDefinitions.Count - 1);
                            this._participantMaterialResourcesSubItems.Add(uc_critExpand);
                        }
                        else if (c.Parent == _participantExperienceCritreriaId)
                        {
                            // Experience sub-criteria use their own grid, add button and sub-item
                            // list.
                            grid_ParticipantExperienceCritreria
                                .RowDefinitions
                                .Add(new RowDefinition
                                {
                                    Height = GridLength.Auto
                                });

                            var uc_critExpand = new UC_CriteriaExpand
                            {
                                LotCriteria = c,
                                DefaultCriteriaList =
                                    this
                                        ._criteriaList
                                        .Where(x => x.Parent == this._participantExperienceCritreriaId)
                                        .ToList()
                            };

                            grid_ParticipantExperienceCritreria.Children.Add(uc_critExpand);
                            Grid.SetRow(uc_critExpand, grid_ParticipantExperienceCritreria.RowDefinitions.Count - 2);
                            Grid.SetRow(b_AddNewParticipantExperienceCriteria, grid_ParticipantExperienceCritreria.RowDefinitions.Count - 1);
                            this._participantExperienceSubItems.Add(uc_critExpand);
                        }
                        else if (c.Parent == _participantBusinessReputationCritreriaId)
                        {
                            // Business-reputation sub-criteria follow the same placement.
                            grid_ParticipantBusinessReputationCritreria
                                .RowDefinitions
                                .Add(new RowDefinition
                                {
                                    Height = GridLength.Auto
                                });

                            var uc_critExpand = new UC_CriteriaExpand
                            {
                                LotCriteria = c,
                                DefaultCriteriaList =
                                    this
                                        ._criteriaList
                                        .Where(x => x.Parent == this._participantBusinessReputationCritreriaId)
                                        .ToList()
                            };

                            grid_ParticipantBusinessReputationCritreria.Children.Add(uc_critExpand);
                            Grid.SetRow(uc_critExpand, grid_ParticipantBusinessReputationCritreria.RowDefinitions.Count - 2);
                            Grid.SetRow(b_AddNewParticipantBusinessReputationCriteria, grid_ParticipantBusinessReputationCritreria.RowDefinitions.Count - 1);
                            this._participantBusinessReputationSubItems.Add(uc_critExpand);
                        }
                        else if (c.Parent == _participantWorkforceResourcesCritreriaId)
                        {
                            // Workforce-resources sub-criteria follow the same placement.
                            grid_ParticipantWorkforceResourcesCritreria
                                .RowDefinitions
                                .Add(new RowDefinition
                                {
                                    Height = GridLength.Auto
                                });

                            var uc_critExpand = new UC_CriteriaExpand
                            {
                                LotCriteria = c,
                                DefaultCriteriaList =
                                    this
                                        ._criteriaList
                                        .Where(x => x.Parent == this._participantWorkforceResourcesCritreriaId)
                                        .ToList()
                            };

                            grid_ParticipantWorkforceResourcesCritreria.Children.Add(uc_critExpand);
                            Grid.SetRow(uc_critExpand, grid_ParticipantWorkforceResourcesCritreria.RowDefinitions.Count - 2);
                            Grid.SetRow(b_AddNewParticipantWorkforceResourcesCriteria, grid_ParticipantWorkforceResourcesCritreria.RowDefinitions.Count - 1);
                            this._participantWorkforceResourcesSubItems.Add(uc_critExpand);
                        }
                        else if (c.Parent == _deliveryDateCritreriaId)
                        {
                            // Delivery-date sub-criteria follow the same placement.
                            grid_DeliveryDateCritreria
                                .RowDefinitions
                                .Add(new RowDefinition
                                {
                                    Height = GridLength.Auto
                                });

                            var uc_critExpand = new UC_CriteriaExpand
                            {
                                LotCriteria = c,
                                DefaultCriteriaList =
                                    this
                                        ._criteriaList
                                        .Where(x => x.Parent == this._deliveryDateCritreriaId)
                                        .ToList()
                            };

                            grid_DeliveryDateCritreria.Children.Add(uc_critExpand);
                            Grid.SetRow(uc_critExpand, grid_DeliveryDateCritreria.RowDefinitions.Count - 2);
                            Grid.SetRow(b_AddNewDeliveryDateCriteria, grid_DeliveryDateCritreria.RowDefinitions.Count - 1);
                            this._deliveryDateSubItems.Add(uc_critExpand);
                        }
                        else if (c.Parent == _qualityAssuranceDateCritreriaId)
                        {
                            // Quality-assurance-date sub-criteria follow the same placement.
                            grid_QualityAssuranceDateCritreria
                                .RowDefinitions
                                .Add(new RowDefinition
                                {
                                    Height = GridLength.Auto
                                });

                            var uc_critExpand = new UC_CriteriaExpand
                            {
                                LotCriteria = c,
                                DefaultCriteriaList =
                                    this
                                        ._criteriaList
                                        .Where(x => x.Parent == this._qualityAssuranceDateCritreriaId)
                                        .ToList()
                            };

                            grid_QualityAssuranceDateCritreria.Children.Add(uc_critExpand);
                            Grid.SetRow(uc_critExpand, grid_QualityAssuranceDateCritreria.RowDefinitions.Count - 2);
                            Grid.SetRow(b_AddNewQualityAssuranceDateCriteria, grid_QualityAssuranceDateCritreria.RowDefinitions.Count - 1);
                            this._qualityAssuranceDateSubItems.Add(uc_critExpand);
                        }
                        else if (c.Parent == _operatingCostsCritreriaId)
                        {
                            // Operating-cost sub-criteria come last in the chain, so they are
                            // reached only when Parent matched none of the ids above.
                            grid_OperatingCostsCritreria.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                            UC_CriteriaExpand uc_critExpand = new UC_CriteriaExpand()
                            {
                                LotCriteria = c
                                                                       ,
                                DefaultCriteriaList = _criteriaList.Where(x => x.Parent == _operatingCostsCritreriaId).ToList()
                            };

                            grid_OperatingCostsCritreria.Children.Add(uc_critExpand);
                            Grid.SetRow(uc_critExpand, grid_OperatingCostsCritreria.RowDefinitions.Count - 2);
                            Grid.SetRow(b_AddNewOperatingCostsCriteria, grid_OperatingCostsCritreria.RowDefinitions.Count - 1);
                            this._operatingCostsSubItems.Add(uc_critExpand);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Click handler for the header checkboxes. It walks from the checkbox to its parent Grid,
        /// that Grid's Expander and the Expander's content Grid, and enables the content to match
        /// the check. The Tag must hold a LotCriteria, which fillInitialData provides, and
        /// SetModify is called on it on every click, whether the box was checked or unchecked.
        /// </summary>
        private void chb_ExpanderHeader_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chb = (sender as CheckBox);
            Grid g = (((chb.Parent as Grid).Parent as Expander).Content as Grid);
            g.IsEnabled = (bool)(sender as CheckBox).IsChecked;
            (chb.Tag as LotCriteria).SetModify();

            // Once checked, the price-type criteria exclude each other: offer price clears
            // life-cycle and energy service; life-cycle clears offer price, repair costs and
            // energy service; energy service clears offer price, repair costs and life-cycle.
            // Setting IsChecked in code raises no Click event, so this handler does not run again
            // for the boxes it clears. Unchecking a box excludes nothing.
            if ((bool)chb.IsChecked)
            {
                if (chb.Name == "chb_OfferPrice")
                {
                    chb_LifeCycleCost.IsChecked = chb_EnergyServiceCost.IsChecked = false;
                    (exp_LifeCycleCost.Content as Grid).IsEnabled = (exp_EnergyServiceCost.Content as Grid).IsEnabled = false;
                    (chb_LifeCycleCost.Tag as LotCriteria).SetModify();
                    (chb_EnergyServiceCost.Tag as LotCriteria).SetModify();
                }

                if (chb.Name == "chb_LifeCycleCost")
                {
                    chb_OfferPrice.IsChecked = chb_RepairCosts.IsChecked = chb_EnergyServiceCost.IsChecked = false;
                    (exp_OfferPrice.Content as Grid).IsEnabled = (exp_EnergyServiceCost.Content as Grid).IsEnabled = false;
                    (chb_OfferPrice.Tag as LotCriteria).SetModify();
                    (chb_RepairCosts.Tag as LotCriteria).SetModify();
                    (chb_EnergyServiceCost.Tag as LotCriteria).SetModify();
                }

                if (chb.Name == "chb_EnergyServiceCost")
                {
                    chb_OfferPrice.IsChecked = chb_RepairCosts.IsChecked = chb_LifeCycleCost.IsChecked = false;
                    (exp_OfferPrice.Content as Grid).IsEnabled = (exp_LifeCycleCost.Content as Grid).IsEnabled = false;
                    (chb_OfferPrice.Tag as LotCriteria).SetModify();
                    (chb_RepairCosts.Tag as LotCriteria).SetModify();
                    (chb_LifeCycleCost.Tag as LotCriteria).SetModify();
                }
            }
        }

        /// <summary>
        /// Keeps only the digits in a text box. Example: "12a3" becomes "123", and because the text
        /// changed, the caret moves to the end. Signs and separators are stripped too, so "-5"
        /// becomes "5" and "1.5" becomes "15". Empty text returns at once.
        /// </summary>
        private void tb_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = (sender as TextBox);
            string currentText = tb.Text;
            if (currentText == "") return;

            // Assigning Text raises TextChanged again. That nested pass finds nothing left to
            // strip, so the assignment does not repeat further.
            tb.Text = Regex.Replace(tb.Text, "[^0-9]", "");
            // When nothing was stripped, currentText equals the new text and the caret stays where
            // the user left it.
            if (currentText != tb.Text) tb.Select(tb.Text.Length, 0);
        }

        /// <summary>
        /// Switches between the rating-scale text and the other scoring settings. Each Grid child
        /// of the checkbox's parent Grid is disabled while the box is checked. The TextBox held in
        /// Tag is enabled and made 61 units taller on check, and shortened by 61 on uncheck. The
        /// resize runs once per Grid child found, so with one such child a check followed by an
        /// uncheck returns the box to its starting height.
        /// </summary>
        private void chb_UseRatingScale_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chb_rs = (sender as CheckBox);
            foreach (UIElement elem in (chb_rs.Parent as Grid).Children)
            {
                if (elem.GetType() == typeof(Grid))
                {
                    elem.IsEnabled = !(bool)chb_rs.IsChecked;
                    TextBox tb_rs = chb_rs.Tag as TextBox;
                    tb_rs.IsEnabled = (bool)chb_rs.IsChecked;
                    if ((bool)chb_rs.IsChecked)
                    {
                        tb_rs.Height += 61;
                    }
                    else
                    {
                        tb_rs.Height -= 61;
                    }
                }
            }
        }

        /// <summary>
        /// The TextBox held in Tag is disabled while this box is checked and enabled again when it
        /// is unchecked; the Tag must hold a TextBox.
        /// </summary>
        private void chb_ConstraintNotSet_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chb_cns = (sender as CheckBox);
            (chb_cns.Tag as TextBox).IsEnabled = !(bool)chb_cns.IsChecked;
        }

        /// <summary>
        /// Adds an empty quality sub-criterion: a new LotCriteria with Parent set to the resolved
        /// quality id and LotId set to the lot's ID, shown unchecked in a new row above the button.
        /// Registering the control in _qualityCritreriaSubItems is what lets collectData find it;
        /// the new criterion enters _criteriaList only at that point.
        /// </summary>
        private void b_AddNewQualityCriteria_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (sender as Button);
            Grid g = btn.Parent as Grid;
            // Row step: with N rows before, the button sat in row N-1. After this Add there are
            // N+1 rows, the control takes row N-1 and the button moves to row N. Example: N = 3
            // puts the control in row 2 and the button in row 3.
            g.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            // DefaultCriteriaList is the sibling snapshot from _criteriaList at click time. After
            // a save attempt that list has been rebuilt, so it then includes siblings added
            // earlier in this window.
            UC_CriteriaExpand uc_critExpand = new UC_CriteriaExpand()
            {
                LotCriteria = new Velvotra.Messages.Entities.LotCriteria() { Parent = _qualityCritreriaId, LotId = _lotComp.ID }
                                                                   ,
                IsChecked = false
                                                                   ,
                DefaultCriteriaList = _criteriaList.Where(x => x.Parent == _qualityCritreriaId).ToList()
            };
            g.Children.Add(uc_critExpand);
            Grid.SetRow(uc_critExpand, g.RowDefinitions.Count - 2);
            Grid.SetRow(btn, g.RowDefinitions.Count - 1);
            _qualityCritreriaSubItems.Add(uc_critExpand);

        }

        /// <summary>
        /// Same as the quality add button, but the new criterion's Parent is the resolved
        /// participant-qualification id and the control goes into
        /// _participantQualificationSubItems.
        /// </summary>
        private void b_AddNewParticipantQualificationCriteria_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (sender as Button);
            Grid g = btn.Parent as Grid;
            g.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            UC_CriteriaExpand uc_critExpand = new UC_CriteriaExpand()
            {
                LotCriteria = new Velvotra.Messages.Entities.LotCriteria() { Parent = _participantQualificationCritreriaId, LotId = _lotComp.ID }
                                                                   ,
                IsChecked = false
                                                                   ,
                DefaultCriteriaList = _criteriaList.Where(x => x.Parent == _participantQualificationCritreriaId).ToList()
            };
            g.Children.Add(uc_critExpand);
            Grid.SetRow(uc_critExpand, g.RowDefinitions.Count - 2);
            Grid.SetRow(btn, g.RowDefinitions.Count - 1);
            _participantQualificationSubItems.Add(uc_critExpand);

        }

        /// <summary>
        /// Adds an empty material-resources sub-criterion. Its Parent is the resolved
        /// material-resources id, which keeps its start value when the loaded list had no
        /// ParticipantMaterialResources entry.
        /// </summary>
        private void b_AddNewParticipantMaterialResourcesCriteria_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            var g = btn.Parent as Grid;

            g.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var uc_critExpand = new UC_CriteriaExpand
            {
                LotCriteria = new Messages.Entities.LotCriteria { Parent = this._participantMaterialResourcesCriteriaId, LotId = _lotComp.ID },
                IsChecked = false,
                DefaultCriteriaList = this._criteriaList.Where(x => x.Parent == this._participantMaterialResourcesCriteriaId).ToList()
            };

            g.Children.Add(uc_critExpand);

            Grid.SetRow(uc_critExpand, g.RowDefinitions.Count - 2);
            Grid.SetRow(btn, g.RowDefinitions.Count - 1);

            this._participantMaterialResourcesSubItems.Add(uc_critExpand);

        }

        /// <summary>
        /// Same add step for the experience group; Parent is the resolved experience id.
        /// </summary>
        private void b_AddNewParticipantExperienceCriteria_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            var g = btn.Parent as Grid;

            g.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var uc_critExpand = new UC_CriteriaExpand
            {
                LotCriteria = new Messages.Entities.LotCriteria() { Parent = _participantExperienceCritreriaId, LotId = _lotComp.ID },
                IsChecked = false,
                DefaultCriteriaList = this._criteriaList.Where(x => x.Parent == this._participantExperienceCritreriaId).ToList()
            };

            g.Children.Add(uc_critExpand);

            Grid.SetRow(uc_critExpand, g.RowDefinitions.Count - 2);
            Grid.SetRow(btn, g.RowDefinitions.Count - 1);

            this._participantExperienceSubItems.Add(uc_critExpand);

        }

        /// <summary>
        /// Same add step for the business-reputation group; Parent is the resolved
        /// business-reputation id.
        /// </summary>
        private void b_AddNewParticipantBusinessReputationCriteria_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            var g = btn.Parent as Grid;

            g.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var uc_critExpand = new UC_CriteriaExpand
            {
                LotCriteria = new Messages.Entities.LotCriteria() { Parent = _participantBusinessReputationCritreriaId, LotId = _lotComp.ID },
                IsChecked = false,
                DefaultCriteriaList = this._criteriaList.Where(x => x.Parent == this._participantBusinessReputationCritreriaId).ToList()
            };

            g.Children.Add(uc_critExpand);

            Grid.SetRow(uc_critExpand, g.RowDefinitions.Count - 2);
            Grid.SetRow(btn, g.RowDefinitions.Count - 1);

            this._participantBusinessReputationSubItems.Add(uc_critExpand);

        }

        /// <summary>
        /// Same add step for the workforce-resources group; Parent is the resolved
        /// workforce-resources id.
        /// </summary>
        private void b_AddNewParticipantWorkforceResourcesCriteria_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            var g = btn.Parent as Grid;

            g.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var uc_critExpand = new UC_CriteriaExpand
            {
                LotCriteria = new Messages.Entities.LotCriteria() { Parent = _participantWorkforceResourcesCritreriaId, LotId = _lotComp.ID },
                IsChecked = false,
                DefaultCriteriaList = this._criteriaList.Where(x => x.Parent == this._participantWorkforceResourcesCritreriaId).ToList()
            };

            g.Children.Add(uc_critExpand);

            Grid.SetRow(uc_critExpand, g.RowDefinitions.Count - 2);
            Grid.SetRow(btn, g.RowDefinitions.Count - 1);

            this._participantWorkforceResourcesSubItems.Add(uc_critExpand);

        }

        /// <summary>
        /// Same add step for the delivery-date group; Parent is the resolved delivery-date id.
        /// </summary>
        private void b_AddNewDeliveryDateCriteria_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            var g = btn.Parent as Grid;

            g.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var uc_critExpand = new UC_CriteriaExpand
            {
                LotCriteria = new Messages.Entities.LotCriteria() { Parent = _deliveryDateCritreriaId, LotId = _lotComp.ID },
                IsChecked = false,
                DefaultCriteriaList = this._criteriaList.Where(x => x.Parent == this._deliveryDateCritreriaId).ToList()
            };

            g.Children.Add(uc_critExpand);

            Grid.SetRow(uc_critExpand, g.RowDefinitions.Count - 2);
            Grid.SetRow(btn, g.RowDefinitions.Count - 1);

            this._deliveryDateSubItems.Add(uc_critExpand);
        }

        /// <summary>
        /// Same add step for the quality-assurance-date group; Parent is the resolved
        /// quality-assurance-date id.
        /// </summary>
        private void b_AddNewQualityAssuranceDateCriteria_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            var g = btn.Parent as Grid;

            g.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var uc_critExpand = new UC_CriteriaExpand
            {
                LotCriteria = new Messages.Entities.LotCriteria() { Parent = _qualityAssuranceDateCritreriaId, LotId = _lotComp.ID },
                IsChecked = false,
                DefaultCriteriaList = this._criteriaList.Where(x => x.Parent == this._qualityAssuranceDateCritreriaId).ToList()
            };

            g.Children.Add(uc_critExpand);

            Grid.SetRow(uc_critExpand, g.RowDefinitions.Count - 2);
            Grid.SetRow(btn, g.RowDefinitions.Count - 1);

            this._qualityAssuranceDateSubItems.Add(uc_critExpand);
        }

        /// <summary>
        /// Same add step for the operating-costs group; Parent is the resolved operating-costs id.
        /// </summary>
        private void b_AddNewOperatingCostsCriteria_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (sender as Button);
            Grid g = btn.Parent as Grid;
            g.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            UC_CriteriaExpand uc_critExpand = new UC_CriteriaExpand()
            {
                LotCriteria = new Velvotra.Messages.Entities.LotCriteria() { Parent = _operatingCostsCritreriaId, LotId = _lotComp.ID }
                                                                   ,
                IsChecked = false
                                                                   ,
                DefaultCriteriaList = _criteriaList.Where(x => x.Parent == _operatingCostsCritreriaId).ToList()
            };
            g.Children.Add(uc_critExpand);
            Grid.SetRow(uc_critExpand, g.RowDefinitions.Count - 2);
            Grid.SetRow(btn, g.RowDefinitions.Count - 1);
            _operatingCostsSubItems.Add(uc_critExpand);
        }

        private void chb_OperatingCosts_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Save runs in a fixed order. collectData rebuilds _criteriaList from the form and may
        /// return an error text; duplicate names are rejected next; then comes the optional weight
        /// check. Only after all three do the list and Comment go to SaveLotCriteria with the
        /// window's mode. A failed step returns with the window still open and the rebuilt list in
        /// place, and the next Save rebuilds it again.
        /// </summary>
        private void b_SaveCriteria_Click(object sender, RoutedEventArgs e)
        {
            // A non-blank return is a message for the user. By then collectData has already
            // cleared the list and refilled it up to the group that failed.
            string dataCheckState = collectData();
            if (!string.IsNullOrWhiteSpace(dataCheckState))
            {
                MessageBox.Show(dataCheckState, "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // Duplicate rule: among criteria whose StateFlag is not 2, two with the same Parent
            // and the same CriteriaName block the save. Example: two sub-criteria named A under
            // Parent 5 are rejected, the same name under Parents 5 and 6 is allowed, and an
            // unchecked duplicate with StateFlag 2 is ignored.
            if (_criteriaList.Where(x => x.StateFlag != 2).GroupBy(x => new { x.Parent, x.CriteriaName }).Where(w => w.Count() > 1).Count() > 0)
            {
                MessageBox.Show("Присутствуют критерии с одинаковым наименованием", "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // Only mode 0 with the IsRalrolioRepublic configuration runs the weight check. Save
            // continues only when CheckLotCriteriaBeforeSave returns true.
            if ((this.mode == 0) && SystemUUID.IsRalrolioRepublic && !this.CheckLotCriteriaBeforeSave())
            {
                return;
            }

            // Every criterion is sent, including those with StateFlag 2, wrapped together with the
            // window's Comment.
            ServerProxyCommon.Instance.SaveLotCriteria(new LotCriteriaWithComment(){ Collection = this._criteriaList, Message = this.Comment}, this.mode);

            // DialogResult is set to true only after SaveLotCriteria has returned, so the caller
            // sees true only when all checks passed and the call completed.
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Collects weight and type problems of the criteria whose StateFlag is not 2 and hands
        /// them to ShowCheckResultsAndAsk, whose bool decides whether Save goes on. Criteria are
        /// grouped by Parent. Each group sums Weighting_Factor and averages Type, and a group is
        /// kept for reporting when its sum is not 100 or its average Type is exactly 0 or 1.
        /// </summary>
        private bool CheckLotCriteriaBeforeSave()
        {
            List<Messages.ErrorMessage> errorMessageList = new List<Messages.ErrorMessage>();
            // StateFlag 2 criteria are left out here, the same filter the duplicate rule uses.
            var filteredCriteria = this._criteriaList.Where(x => x.StateFlag != 2);

            // An empty filtered set adds the not-filled message, and the grouping below then
            // yields no groups.
            if (filteredCriteria == null || !filteredCriteria.Any()) { errorMessageList.Add(new Messages.ErrorMessage("Критерии не заполнены!", MessageType.ERROR)); }

            // Example: top-level criteria with weights 60 and 40 and Types 1 and 2 give sum 100
            // and average 1.5, so the group is dropped. Weights 60 and 30 give sum 90, so the
            // group stays. Types 1 and 1 give average 1 and also keep it, as would Types that are
            // all 0.
            var criteriaSelectedList = filteredCriteria.GroupBy(g => g.Parent).Select(s => new { Parent = s.First().Parent, Weighting_Factor_Sum = s.Sum(su => su.Weighting_Factor), AvgType = s.Average(d => d.Type) }).Where(w => w.Weighting_Factor_Sum != 100 || (w.AvgType == 1 || w.AvgType == 0)).ToList();
            // The list holds only the groups that failed, so an all-good set adds no messages
            // beyond what the emptiness test added.
            if(criteriaSelectedList != null && criteriaSelectedList.Count > 0)
            {
                foreach (var criteria in criteriaSelectedList)
                {
                    // Parent -1 is treated as the top-level group. It gets the sum message and,
                    // when the average Type is 0 or 1, the type message. Sub-criteria groups get
                    // no type check.
                    if(criteria.Parent == -1)
                    {
                        if (criteria.Weighting_Factor_Sum != 100) { errorMessageList.Add(new Messages.ErrorMessage("У лота сумма процентов по критериям не равна 100%.", MessageType.ERROR)); }
                        if (criteria.AvgType == 1 || criteria.AvgType == 0) { errorMessageList.Add(new Messages.ErrorMessage("У лота должны присутствовать один качественный и один ценовой критерии.", MessageType.ERROR)); }
                        continue; 
                    }
                    // A sub-criteria group reports only its sum, and it names its parent by
                    // looking up the CriteriaId equal to the group's Parent in _criteriaList.
                    // First throws InvalidOperationException when no criterion has that id.
                    // Example: indicators weighted 50 and 40 under parent 7 sum to 90, and the
                    // message names criterion 7.
                    if (criteria.Weighting_Factor_Sum != 100) { errorMessageList.Add(new Messages.ErrorMessage("У лота сумма процентов показателей критерия \"" + this._criteriaList.Where(x => x.CriteriaId == criteria.Parent).First().CriteriaName + "\" не равна 100%.", MessageType.ERROR)); }
                }
            }

            // The collected messages, possibly none, go to ShowCheckResultsAndAsk together with a
            // title and a continue question; its bool is returned unchanged.
            return GeneralMethods.ShowCheckResultsAndAsk(this, errorMessageList, "Критерии заполнены с ошибками", "Внимание, некоторые данные внесены некорректно, продолжить?");
        }

        /// <summary>
        /// Rebuilds _criteriaList from the form. The list is cleared, then each header criterion is
        /// read from its checkbox Tag and added back, checked or not. A checked criterion takes its
        /// weight and comment from the text boxes, and a StateFlag of 2 becomes 1 while other
        /// values stay; an unchecked one gets StateFlag 2. Sub-criteria follow the same rule
        /// through their group's sub-item list. The method returns an error text when an
        /// indicator-based group has no checked indicator, and an empty string otherwise.
        /// </summary>
        private string collectData()
        {
            // Clearing first keeps a second Save from adding every object twice. The objects come
            // back from checkbox Tags and sub-item controls, which hold the same instances the
            // list held.
            _criteriaList.Clear();
            if ((bool)chb_OfferPrice.IsChecked)
            {
                LotCriteria l_offerPrice = (chb_OfferPrice.Tag as LotCriteria);
                l_offerPrice.LotId = _lotComp.ID;
                // Blank weight text becomes 0. Any other text goes through Convert.ToInt32, which
                // throws on non-digits and on values above int.MaxValue.
                l_offerPrice.Weighting_Factor = string.IsNullOrWhiteSpace(tb_ContractPrice_WeightingFactor.Text) ? 0 : Convert.ToInt32(tb_ContractPrice_WeightingFactor.Text);
                l_offerPrice.UseRatingScale = false;
                l_offerPrice.Comment = string.IsNullOrWhiteSpace(tb_ContractPrice_Comment.Text) ? string.Empty : tb_ContractPrice_Comment.Text;
                // A StateFlag of 2 becomes 1 when the box is checked again; any other flag is kept
                // as loaded.
                if (l_offerPrice.StateFlag == 2)
                {
                    l_offerPrice.StateFlag = 1;
                }
                _criteriaList.Add(l_offerPrice);
                // Repair costs is nested under offer price. It stays active only while offer price
                // is checked; an unchecked offer price sets both to StateFlag 2, whatever the
                // repair box shows.
                if ((bool)chb_RepairCosts.IsChecked)
                {
                    LotCriteria l_repairCost = (chb_RepairCosts.Tag as LotCriteria);
                    l_repairCost.LotId = _lotComp.ID;
                    l_repairCost.Weighting_Factor = string.IsNullOrWhiteSpace(tb_RepairCosts_WeightingFactor.Text) ? 0 : Convert.ToInt32(tb_RepairCosts_WeightingFactor.Text);
                    l_repairCost.UseRatingScale = false;
                    l_repairCost.Comment = string.IsNullOrWhiteSpace(tb_RepairCosts_Comment.Text) ? string.Empty : tb_RepairCosts_Comment.Text;
                    if (l_repairCost.StateFlag == 2)
                    {
                        l_repairCost.StateFlag = 1;
                    }
                    _criteriaList.Add(l_repairCost);
                }
                else
                {
                    LotCriteria l_repairCost = (chb_RepairCosts.Tag as LotCriteria);
                    l_repairCost.LotId = _lotComp.ID;
                    l_repairCost.StateFlag = 2;
                    _criteriaList.Add(l_repairCost);
                }
            }
            else
            {
                //критерий - предложение о цене контракта
                LotCriteria l_offerPrice = (chb_OfferPrice.Tag as LotCriteria);
                l_offerPrice.LotId = _lotComp.ID;
                l_offerPrice.StateFlag = 2;
                _criteriaList.Add(l_offerPrice);
                LotCriteria l_repairCost = (chb_RepairCosts.Tag as LotCriteria);
                l_repairCost.LotId = _lotComp.ID;
                l_repairCost.StateFlag = 2;
                _criteriaList.Add(l_repairCost);
            }

            // Life-cycle and energy-service criteria stand on their own and are not nested under
            // offer price.
            if ((bool)chb_LifeCycleCost.IsChecked)
            {
                LotCriteria l_lifeCycleCost = (chb_LifeCycleCost.Tag as LotCriteria);
                l_lifeCycleCost.LotId = _lotComp.ID;
                l_lifeCycleCost.Weighting_Factor = string.IsNullOrWhiteSpace(tb_LifeCycleCost_WeightingFactor.Text) ? 0 : Convert.ToInt32(tb_LifeCycleCost_WeightingFactor.Text);
                l_lifeCycleCost.UseRatingScale = false;
                l_lifeCycleCost.Comment = string.IsNullOrWhiteSpace(tb_LifeCycleCost_Comment.Text) ? string.Empty : tb_LifeCycleCost_Comment.Text;
                if (l_lifeCycleCost.StateFlag == 2)
                {
                    l_lifeCycleCost.StateFlag = 1;
                }
                _criteriaList.Add(l_lifeCycleCost);
            }
            else
            {
                LotCriteria l_lifeCycleCost = (chb_LifeCycleCost.Tag as LotCriteria);
                l_lifeCycleCost.LotId = _lotComp.ID;
                l_lifeCycleCost.StateFlag = 2;
                _criteriaList.Add(l_lifeCycleCost);
            }

            if ((bool)chb_EnergyServiceCost.IsChecked)
            {
                LotCriteria l_energyServiceCost = (chb_EnergyServiceCost.Tag as LotCriteria);
                l_energyServiceCost.LotId = _lotComp.ID;
                l_energyServiceCost.Weighting_Factor = string.IsNullOrWhiteSpace(tb_EnergyServiceCost_WeightingFactor.Text) ? 0 : Convert.ToInt32(tb_EnergyServiceCost_WeightingFactor.Text);
                l_energyServiceCost.UseRatingScale = false;
                l_energyServiceCost.Comment = string.IsNullOrWhiteSpace(tb_EnergyServiceCost_Comment.Text) ? string.Empty : tb_EnergyServiceCost_Comment.Text;
                if (l_energyServiceCost.StateFlag == 2)
                {
                    l_energyServiceCost.StateFlag = 1;
                }
                _criteriaList.Add(l_energyServiceCost);
            }
            else
            {
                LotCriteria l_EnergyServiceCost = (chb_EnergyServiceCost.Tag as LotCriteria);
                l_EnergyServiceCost.LotId = _lotComp.ID;
                l_EnergyServiceCost.StateFlag = 2;
                _criteriaList.Add(l_EnergyServiceCost);
            }

            // Operating costs also save a Value text and the add-info indices, then hand the
            // sub-items to their collector.
            if ((bool)chb_OperatingCosts.IsChecked)
            {
                LotCriteria l_operatingCosts = (chb_OperatingCosts.Tag as LotCriteria);
                l_operatingCosts.LotId = _lotComp.ID;
                l_operatingCosts.Weighting_Factor = string.IsNullOrWhiteSpace(tb_OperatingCosts_WeightingFactor.Text) ? 0 : Convert.ToInt32(tb_OperatingCosts_WeightingFactor.Text);
                l_operatingCosts.Value = string.IsNullOrWhiteSpace(tb_OperatingCosts_Value.Text) ? string.Empty : tb_OperatingCosts_Value.Text;
                l_operatingCosts.UseRatingScale = false;
                // The string is reset to empty before the loop, so indices from the loaded value
                // do not survive. Each checked CheckBox appends its position in Items followed by
                // ", ". Example: checked boxes at positions 1 and 3 give "1, 3, ", which
                // parseAddInfoType reads back; with none checked the string stays empty.
                l_operatingCosts.CriteriaAddInfoType = string.Empty;
                foreach (object item in cb_OperatingCosts_AddInfoType.Items)
                {
                    if (!(item is CheckBox)) continue;
                    if ((bool)(item as CheckBox).IsChecked)
                    {
                        l_operatingCosts.CriteriaAddInfoType += string.Format("{0}, ", cb_OperatingCosts_AddInfoType.Items.IndexOf(item));
                    }
                }
                l_operatingCosts.Comment = string.IsNullOrWhiteSpace(tb_OperatingCosts_Comment.Text) ? string.Empty : tb_OperatingCosts_Comment.Text;
                if (l_operatingCosts.StateFlag == 2)
                {
                    l_operatingCosts.StateFlag = 1;
                }
                _criteriaList.Add(l_operatingCosts);
                // Operating-cost sub-items have no at-least-one rule: the collector returns an
                // empty string in both of its branches.
                this.CollectOperatingCostsSubItems();
            }
            else
            {
                // With the header unchecked, the header and every sub-item get StateFlag 2 and are
                // still added, so the saved list keeps them.
                LotCriteria l_operatingCosts = (chb_OperatingCosts.Tag as LotCriteria);
                l_operatingCosts.LotId = _lotComp.ID;
                l_operatingCosts.StateFlag = 2;
                _criteriaList.Add(l_operatingCosts);
                foreach (UC_CriteriaExpand uc in _operatingCostsSubItems)
                {
                    uc.LotCriteria.StateFlag = 2;
                    _criteriaList.Add(uc.LotCriteria);
                }
            }

            // For a checked quality criterion, BestOfferType starts at 1 and UseRatingScale at
            // false; both are replaced from the form only when there are no indicators. Example:
            // no indicators, rating scale off and combo index 2 store BestOfferType 2. With
            // indicators, 1 is kept, and SelectedIndex is -1 when no combo entry is selected.
            if ((bool)chb_QualityCritreria.IsChecked)
            {
                LotCriteria l_qualityCritreria = (chb_QualityCritreria.Tag as LotCriteria);
                l_qualityCritreria.LotId = _lotComp.ID;
                l_qualityCritreria.BestOfferType = 1;
                l_qualityCritreria.Weighting_Factor = string.IsNullOrWhiteSpace(tb_QualityCritreria_WeightingFactor.Text) ? 0 : Convert.ToInt32(tb_QualityCritreria_WeightingFactor.Text);
                l_qualityCritreria.UseRatingScale = false;
                l_qualityCritreria.Comment = string.IsNullOrWhiteSpace(tb_QualityCritreria_Comment.Text) ? string.Empty : tb_QualityCritreria_Comment.Text;
                l_qualityCritreria.HasIndicators = rbQualityCritreria_HasIndicators.IsChecked == true;
                if (!l_qualityCritreria.HasIndicators)
                {
                    // MaxValue follows the same blank-means-0 rule as the weights.
                    l_qualityCritreria.MaxValue = string.IsNullOrWhiteSpace(tb_QualityCritreria_MaxValue.Text) ? 0 : Convert.ToInt32(tb_QualityCritreria_MaxValue.Text);
                    l_qualityCritreria.UseRatingScale = chb_QualityCritreria_UseRatingScale.IsChecked == true;
                    if (l_qualityCritreria.UseRatingScale)
                    {
                        l_qualityCritreria.RatingScale = tb_QualityCritreria_RatingScale.Text;
                    }
                    else
                    {
                        l_qualityCritreria.BestOfferType = cmb_QualityCritreria_BestOfferType.SelectedIndex;
                    }
                }
                if (l_qualityCritreria.StateFlag == 2)
                {
                    l_qualityCritreria.StateFlag = 1;
                }
                _criteriaList.Add(l_qualityCritreria);

                // With indicators, at least one sub-item must be checked. Otherwise the error text
                // from collectQualityCritreriaData ends collection here, and the groups after this
                // one are not read. Without indicators, every sub-item is switched off with
                // StateFlag 2.
                if (l_qualityCritreria.HasIndicators)
                {
                    string msg_CriteriaSubItem = this.collectQualityCritreriaData();
                    if (!string.IsNullOrWhiteSpace(msg_CriteriaSubItem))
                    {
                        return msg_CriteriaSubItem;
                    }
                }
                else
                {
                    foreach (UC_CriteriaExpand uc in this._qualityCritreriaSubItems)
                    {
                        uc.LotCriteria.StateFlag = 2;
                        _criteriaList.Add(uc.LotCriteria);
                    }
                }
            }
            else
            {
                // An unchecked quality header takes all its sub-items down with it, each added
                // with StateFlag 2.
                LotCriteria l_qualityCritreria = (chb_QualityCritreria.Tag as LotCriteria);
                l_qualityCritreria.LotId = _lotComp.ID;
                l_qualityCritreria.StateFlag = 2;
                _criteriaList.Add(l_qualityCritreria);
                foreach (UC_CriteriaExpand uc in _qualityCritreriaSubItems)
                {
                    uc.LotCriteria.StateFlag = 2;
                    _criteriaList.Add(uc.LotCriteria);
                }
            }

            // Participant qualification repeats the quality logic. Its error return also ends
            // collection before the material-resources group and the groups that follow it.
            if ((bool)chb_ParticipantQualificationCritreria.IsChecked)
            {
                LotCriteria l_participantQualificationCritreria = (chb_ParticipantQualificationCritreria.Tag as LotCriteria);
                l_participantQualificationCritreria.LotId = _lotComp.ID;
                l_participantQualificationCritreria.BestOfferType = 1;
                l_participantQualificationCritreria.Weighting_Factor = string.IsNullOrWhiteSpace(tb_ParticipantQualificationCritreria_WeightingFactor.Text) ? 0 : Convert.ToInt32(tb_ParticipantQualificationCritreria_WeightingFactor.Text);
                l_participantQualificationCritreria.UseRatingScale = false;
                l_participantQualificationCritreria.Comment = string.IsNullOrWhiteSpace(tb_ParticipantQualificationCritreria_Comment.Text) ? string.Empty : tb_ParticipantQualificationCritreria_Comment.Text;
                l_participantQualificationCritreria.HasIndicators = rbParticipantQualificationCritreria_HasIndicators.IsChecked == true;
                if (!l_participantQualificationCritreria.HasIndicators)
                {
                    l_participantQualificationCritreria.MaxValue = string.IsNullOrWhiteSpace(tb_ParticipantQualificationCritreria_MaxValue.Text) ? 0 : Convert.ToInt32(tb_ParticipantQualificationCritreria_MaxValue.Text);
                    l_participantQualificationCritreria.UseRatingScale = chb_ParticipantQualificationCritreria_UseRatingScale.IsChecked == true;
                    if (l_participantQualificationCritreria.UseRatingScale)
                    {
                        l_participantQualificationCritreria.RatingScale = tb_ParticipantQualificationCritreria_RatingScale.Text;
                    }
                    else
                    {
                        l_participantQualificationCritreria.BestOfferType = cmb_ParticipantQualificationCritreria_BestOfferType.SelectedIndex;
                    }
                }
                if (l_participantQualificationCritreria.StateFlag == 2)
                {
                    l_participantQualificationCritreria.StateFlag = 1;
                }
                _criteriaList.Add(l_participantQualificationCritreria);

                if (l_participantQualificationCritreria.HasIndicators)
                {
                    string msgParticipantQualificationSubItem = this.collectParticipantQualificationCriteridData();
                    if (!string.IsNullOrWhiteSpace(msgParticipantQualificationSubItem))
                    {
                        return msgParticipantQualificationSubItem;
                    }
                }
                else
                {
                    foreach (UC_CriteriaExpand uc in this._participantQualificationSubItems)
                    {
                        uc.LotCriteria.StateFlag = 2;
                        _criteriaList.Add(uc.LotCriteria);
                    }
                }
            }
            else
            {
                LotCriteria l_participantQualificationCritreria = (chb_ParticipantQualificationCritreria.Tag as LotCriteria);
                l_participantQualificationCritreria.LotId = _lotComp.ID;
                l_participantQualificationCritreria.StateFlag = 2;
                _criteriaList.Add(l_participantQualificationCritreria);
                foreach (UC_CriteriaExpand uc in _participantQualificationSubItems)
                {
                    uc.LotCriteria.StateFlag = 2;
                    _criteriaList.Add(uc.LotCriteria);
                }
            }

            // The remaining six groups share one shape. A checked header is added with its weight
            // and comment, and its collector then adds the sub-items. An unchecked header is added
            // with StateFlag 2 together with all its sub-items.
            if ((bool)chb_ParticipantMaterialResources.IsChecked)
            {
                LotCriteria l = (chb_ParticipantMaterialResources.Tag as LotCriteria);
                l.LotId = this._lotComp.ID;
                l.Weighting_Factor = string.IsNullOrWhiteSpace(tb_ParticipantMaterialResources_WeightingFactor.Text) ? 0 : Convert.ToInt32(tb_ParticipantMaterialResources_WeightingFactor.Text);
                l.UseRatingScale = false;
                l.Comment = string.IsNullOrWhiteSpace(tb_ParticipantMaterialResources_Comment.Text) ? string.Empty : tb_ParticipantMaterialResources_Comment.Text;

                if (l.StateFlag == 2)
                {
                    l.StateFlag = 1;
                }

                _criteriaList.Add(l);

                // When no sub-item of a checked header is checked, the collector adds none of
                // them. The sub-criteria are then absent from the rebuilt list rather than flagged
                // 2.
                CollectParticipantMaterialResourcesSubItems();
            }
            else
            {
                LotCriteria l = (chb_ParticipantMaterialResources.Tag as LotCriteria);
                l.LotId = this._lotComp.ID;
                l.StateFlag = 2;
                _criteriaList.Add(l);

                foreach (UC_CriteriaExpand uc in this._participantMaterialResourcesSubItems)
                {
                    uc.LotCriteria.StateFlag = 2;
                    _criteriaList.Add(uc.LotCriteria);
                }
            }

            // Experience group: same handling as the material-resources group above.
            if ((bool)chb_ParticipantExperience.IsChecked)
            {
                LotCriteria l = (chb_ParticipantExperience.Tag as LotCriteria);
                l.LotId = this._lotComp.ID;
                l.Weighting_Factor = string.IsNullOrWhiteSpace(tb_ParticipantExperience_WeightingFactor.Text) ? 0 : Convert.ToInt32(tb_ParticipantExperience_WeightingFactor.Text);
                l.UseRatingScale = false;
                l.Comment = string.IsNullOrWhiteSpace(tb_ParticipantExperience_Comment.Text) ? string.Empty : tb_ParticipantExperience_Comment.Text;

                if (l.StateFlag == 2)
                {
                    l.StateFlag = 1;
                }

                _criteriaList.Add(l);

                CollectParticipantExperienceSubItems();
            }
            else
            {
                LotCriteria l = (chb_ParticipantExperience.Tag as LotCriteria);
                l.LotId = this._lotComp.ID;
                l.StateFlag = 2;
                _criteriaList.Add(l);

                foreach (UC_CriteriaExpand uc in this._participantExperienceSubItems)
                {
                    uc.LotCriteria.StateFlag = 2;
                    _criteriaList.Add(uc.LotCriteria);
                }
            }

            // Business-reputation group: same handling.
            if ((bool)chb_ParticipantBusinessReputation.IsChecked)
            {
                LotCriteria l = (chb_ParticipantBusinessReputation.Tag as LotCriteria);
                l.LotId = this._lotComp.ID;
                l.Weighting_Factor = string.IsNullOrWhiteSpace(tb_ParticipantBusinessReputation_WeightingFactor.Text) ? 0 : Convert.ToInt32(tb_ParticipantBusinessReputation_WeightingFactor.Text);
                l.UseRatingScale = false;
                l.Comment = string.IsNullOrWhiteSpace(tb_ParticipantBusinessReputation_Comment.Text) ? string.Empty : tb_ParticipantBusinessReputation_Comment.Text;

                if (l.StateFlag == 2)
                {
                    l.StateFlag = 1;
                }

                _criteriaList.Add(l);

                CollectParticipantBusinessReputationSubItems();
            }
            else
            {
                LotCriteria l = (chb_ParticipantBusinessReputation.Tag as LotCriteria);
                l.LotId = this._lotComp.ID;
                l.StateFlag = 2;
                _criteriaList.Add(l);

                foreach (UC_CriteriaExpand uc in this._participantBusinessReputationSubItems)
                {
                    uc.LotCriteria.StateFlag = 2;
                    _criteriaList.Add(uc.LotCriteria);
                }
            }

            // Workforce-resources group: same handling.
            if ((bool)chb_ParticipantWorkforceResources.IsChecked)
            {
                LotCriteria l = (chb_ParticipantWorkforceResources.Tag as LotCriteria);
                l.LotId = this._lotComp.ID;
                l.Weighting_Factor = string.IsNullOrWhiteSpace(tb_ParticipantWorkforceResources_WeightingFactor.Text) ? 0 : Convert.ToInt32(tb_ParticipantWorkforceResources_WeightingFactor.Text);
                l.UseRatingScale = false;
                l.Comment = string.IsNullOrWhiteSpace(tb_ParticipantWorkforceResources_Comment.Text) ? string.Empty : tb_ParticipantWorkforceResources_Comment.Text;

                if (l.StateFlag == 2)
                {
                    l.StateFlag = 1;
                }

                _criteriaList.Add(l);

                CollectParticipantWorkforceResourcesSubItems();
            }
            else
            {
                LotCriteria l = (chb_ParticipantWorkforceResources.Tag as LotCriteria);
                l.LotId = this._lotComp.ID;
                l.StateFlag = 2;
                _criteriaList.Add(l);

                foreach (UC_CriteriaExpand uc in this._participantWorkforceResourcesSubItems)
                {
                    uc.LotCriteria.StateFlag = 2;
                    _criteriaList.Add(uc.LotCriteria);
                }
            }

            // Delivery-date group: same handling.
            if ((bool)chb_DeliveryDate.IsChecked)
            {
                LotCriteria l = (chb_DeliveryDate.Tag as LotCriteria);
                l.LotId = this._lotComp.ID;
                l.Weighting_Factor = string.IsNullOrWhiteSpace(tb_DeliveryDate_WeightingFactor.Text) ? 0 : Convert.ToInt32(tb_DeliveryDate_WeightingFactor.Text);
                l.UseRatingScale = false;
                l.Comment = string.IsNullOrWhiteSpace(tb_DeliveryDate_Comment.Text) ? string.Empty : tb_DeliveryDate_Comment.Text;

                if (l.StateFlag == 2)
                {
                    l.StateFlag = 1;
                }

                _criteriaList.Add(l);

                CollectDeliveryDateSubItems();
            }
            else
            {
                LotCriteria l = (chb_DeliveryDate.Tag as LotCriteria);
                l.LotId = this._lotComp.ID;
                l.StateFlag = 2;
                _criteriaList.Add(l);

                foreach (UC_CriteriaExpand uc in this._deliveryDateSubItems)
                {
                    uc.LotCriteria.StateFlag = 2;
                    _criteriaList.Add(uc.LotCriteria);
                }
            }

            // Quality-assurance-date group: same handling, and the last group read.
            if ((bool)chb_QualityAssuranceDate.IsChecked)
            {
                LotCriteria l = (chb_QualityAssuranceDate.Tag as LotCriteria);
                l.LotId = this._lotComp.ID;
                l.Weighting_Factor = string.IsNullOrWhiteSpace(tb_QualityAssuranceDate_WeightingFactor.Text) ? 0 : Convert.ToInt32(tb_QualityAssuranceDate_WeightingFactor.Text);
                l.UseRatingScale = false;
                l.Comment = string.IsNullOrWhiteSpace(tb_QualityAssuranceDate_Comment.Text) ? string.Empty : tb_QualityAssuranceDate_Comment.Text;

                if (l.StateFlag == 2)
                {
                    l.StateFlag = 1;
                }

                _criteriaList.Add(l);

                CollectQualityAssuranceDateSubItems();
            }
            else
            {
                LotCriteria l = (chb_QualityAssuranceDate.Tag as LotCriteria);
                l.LotId = this._lotComp.ID;
                l.StateFlag = 2;
                _criteriaList.Add(l);

                foreach (UC_CriteriaExpand uc in this._qualityAssuranceDateSubItems)
                {
                    uc.LotCriteria.StateFlag = 2;
                    _criteriaList.Add(uc.LotCriteria);
                }
            }

            // Reaching this point means every group was read; the empty string tells Save there is
            // no message to show.
            return string.Empty;
        }

        /// <summary>
        /// Adds the operating-cost sub-items, but only when at least one is checked. Checked items
        /// with StateFlag 2 become 1, and unchecked items get 2. Example: three items with flags 1,
        /// 2, 1 and only the second checked end as 2, 1, 2, in the same order. With none checked
        /// nothing is added; both branches return an empty string.
        /// </summary>
        private string CollectOperatingCostsSubItems()
        {
            if (_operatingCostsSubItems.Count(x => x.IsChecked) > 0)
            {
                foreach (UC_CriteriaExpand uc in _operatingCostsSubItems)
                {
                    if (uc.IsChecked)
                    {
                        if (uc.LotCriteria.StateFlag == 2)
                        {
                            uc.LotCriteria.StateFlag = 1;
                        }
                        _criteriaList.Add(uc.LotCriteria);
                    }
                    else
                    {
                        uc.LotCriteria.StateFlag = 2;
                        _criteriaList.Add(uc.LotCriteria);
                    }
                }
                return string.Empty;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same rule as CollectOperatingCostsSubItems, applied to the quality-assurance-date
        /// sub-items.
        /// </summary>
        private string CollectQualityAssuranceDateSubItems()
        {
            if (_qualityAssuranceDateSubItems.Count(x => x.IsChecked) > 0)
            {
                foreach (UC_CriteriaExpand uc in _qualityAssuranceDateSubItems)
                {
                    if (uc.IsChecked)
                    {
                        if (uc.LotCriteria.StateFlag == 2)
                        {
                            uc.LotCriteria.StateFlag = 1;
                        }
                        _criteriaList.Add(uc.LotCriteria);
                    }
                    else
                    {
                        uc.LotCriteria.StateFlag = 2;
                        _criteriaList.Add(uc.LotCriteria);
                    }
                }
                return string.Empty;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same rule, applied to the delivery-date sub-items.
        /// </summary>
        private string CollectDeliveryDateSubItems()
        {
            if (_deliveryDateSubItems.Count(x => x.IsChecked) > 0)
            {
                foreach (UC_CriteriaExpand uc in _deliveryDateSubItems)
                {
                    if (uc.IsChecked)
                    {
                        if (uc.LotCriteria.StateFlag == 2)
                        {
                            uc.LotCriteria.StateFlag = 1;
                        }
                        _criteriaList.Add(uc.LotCriteria);
                    }
                    else
                    {
                        uc.LotCriteria.StateFlag = 2;
                        _criteriaList.Add(uc.LotCriteria);
                    }
                }
                return string.Empty;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same rule, applied to the workforce-resources sub-items.
        /// </summary>
        private string CollectParticipantWorkforceResourcesSubItems()
        {
            if (_participantWorkforceResourcesSubItems.Count(x => x.IsChecked) > 0)
            {
                foreach (UC_CriteriaExpand uc in _participantWorkforceResourcesSubItems)
                {
                    if (uc.IsChecked)
                    {
                        if (uc.LotCriteria.StateFlag == 2)
                        {
                            uc.LotCriteria.StateFlag = 1;
                        }
                        _criteriaList.Add(uc.LotCriteria);
                    }
                    else
                    {
                        uc.LotCriteria.StateFlag = 2;
                        _criteriaList.Add(uc.LotCriteria);
                    }
                }
                return string.Empty;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same rule, applied to the business-reputation sub-items.
        /// </summary>
        private string CollectParticipantBusinessReputationSubItems()
        {
            if (_participantBusinessReputationSubItems.Count(x => x.IsChecked) > 0)
            {
                foreach (UC_CriteriaExpand uc in _participantBusinessReputationSubItems)
                {
                    if (uc.IsChecked)
                    {
                        if (uc.LotCriteria.StateFlag == 2)
                        {
                            uc.LotCriteria.StateFlag = 1;
                        }
                        _criteriaList.Add(uc.LotCriteria);
                    }
                    else
                    {
                        uc.LotCriteria.StateFlag = 2;
                        _criteriaList.Add(uc.LotCriteria);
                    }
                }
                return string.Empty;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same rule, applied to the experience sub-items.
        /// </summary>
        private string CollectParticipantExperienceSubItems()
        {
            if (_participantExperienceSubItems.Count(x => x.IsChecked) > 0)
            {
                foreach (UC_CriteriaExpand uc in _participantExperienceSubItems)
                {
                    if (uc.IsChecked)
                    {
                        if (uc.LotCriteria.StateFlag == 2)
                        {
                            uc.LotCriteria.StateFlag = 1;
                        }
                        _criteriaList.Add(uc.LotCriteria);
                    }
                    else
                    {
                        uc.LotCriteria.StateFlag = 2;
                        _criteriaList.Add(uc.LotCriteria);
                    }
                }
                return string.Empty;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same rule, applied to the material-resources sub-items.
        /// </summary>
        private string CollectParticipantMaterialResourcesSubItems()
        {
            if (_participantMaterialResourcesSubItems.Count(x => x.IsChecked) > 0)
            {
                foreach (UC_CriteriaExpand uc in _participantMaterialResourcesSubItems)
                {
                    if (uc.IsChecked)
                    {
                        if (uc.LotCriteria.StateFlag == 2)
                        {
                            uc.LotCriteria.StateFlag = 1;
                        }
                        _criteriaList.Add(uc.LotCriteria);
                    }
                    else
                    {
                        uc.LotCriteria.StateFlag = 2;
                        _criteriaList.Add(uc.LotCriteria);
                    }
                }
                return string.Empty;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same flag rule as the other collectors, but zero checked sub-items counts as an error
        /// here. The method then adds nothing and returns the message that the quality criterion
        /// needs at least one indicator, and collectData passes that message up to Save.
        /// </summary>
        private string collectQualityCritreriaData()
        {
            if (_qualityCritreriaSubItems.Count(x => x.IsChecked) > 0)
            {
                foreach (UC_CriteriaExpand uc in _qualityCritreriaSubItems)
                {
                    if (uc.IsChecked)
                    {
                        if (uc.LotCriteria.StateFlag == 2)
                        {
                            uc.LotCriteria.StateFlag = 1;
                        }
                        _criteriaList.Add(uc.LotCriteria);
                    }
                    else
                    {
                        uc.LotCriteria.StateFlag = 2;
                        _criteriaList.Add(uc.LotCriteria);
                    }
                }
                return string.Empty;
            }
            else
            {
                return "Для критерия 'Качественные, функциональные и экологические характеристики объекта закупки' должен быть задан хотя бы 1 показатель!";
            }
        }

        /// <summary>
        /// Same as collectQualityCritreriaData for the participant-qualification sub-items. With
        /// none checked it returns the matching at-least-one message.
        /// </summary>
        private string collectParticipantQualificationCriteridData()
        {
            if (_participantQualificationSubItems.Count(x => x.IsChecked) > 0)
            {
                foreach (UC_CriteriaExpand uc in _participantQualificationSubItems)
                {
                    if (uc.IsChecked)
                    {
                        if (uc.LotCriteria.StateFlag == 2)
                        {
                            uc.LotCriteria.StateFlag = 1;
                        }
                        _criteriaList.Add(uc.LotCriteria);
                    }
                    else
                    {
                        uc.LotCriteria.StateFlag = 2;
                        _criteriaList.Add(uc.LotCriteria);
                    }
                }
                return string.Empty;
            }
            else
            {
                return "Для критерия 'Квалификация участников закупки' должен быть задан хотя бы 1 показатель!";
            }
        }

        /// <summary>
        /// Closes with DialogResult false; nothing is collected or sent. The criteria objects keep
        /// whatever an earlier failed Save already wrote into them.
        /// </summary>
        private void b_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Opens the long-text editor on the current comment and copies the edited text back only
        /// when the dialog returns true. ShowDialog's nullable result is read with .Value, which
        /// holds true or false once the dialog has closed.
        /// </summary>
        private void btn_ContractPrice_CommentEdit_Click(object sender, RoutedEventArgs e)
        {
            Wnd_LongTextEdit lte = new Wnd_LongTextEdit(tb_ContractPrice_Comment.Text);
            if (lte.ShowDialog().Value)
            {
                tb_ContractPrice_Comment.Text = lte.Text;
            }
        }

        /// <summary>
        /// Same long-text editing, applied to the repair-costs comment box.
        /// </summary>
        private void btn_RepairCosts_CommentEdit_Click(object sender, RoutedEventArgs e)
        {
            Wnd_LongTextEdit lte = new Wnd_LongTextEdit(tb_RepairCosts_Comment.Text);
            if (lte.ShowDialog().Value)
            {
                tb_RepairCosts_Comment.Text = lte.Text;
            }
        }

        /// <summary>
        /// Same long-text editing, applied to the life-cycle comment box.
        /// </summary>
        private void btn_LifeCycleCost_CommentEdit_Click(object sender, RoutedEventArgs e)
        {
            Wnd_LongTextEdit lte = new Wnd_LongTextEdit(tb_LifeCycleCost_Comment.Text);
            if (lte.ShowDialog().Value)
            {
                tb_LifeCycleCost_Comment.Text = lte.Text;
            }
        }

        /// <summary>
        /// Same long-text editing, applied to the energy-service comment box.
        /// </summary>
        private void btn_EnergyServiceCost_CommentEdit_Click(object sender, RoutedEventArgs e)
        {
            Wnd_LongTextEdit lte = new Wnd_LongTextEdit(tb_EnergyServiceCost_Comment.Text);
            if (lte.ShowDialog().Value)
            {
                tb_EnergyServiceCost_Comment.Text = lte.Text;
            }
        }

        /// <summary>
        /// Same long-text editing, applied to the operating-costs comment box.
        /// </summary>
        private void btn_OperatingCosts_CommentEdit_Click(object sender, RoutedEventArgs e)
        {
            Wnd_LongTextEdit lte = new Wnd_LongTextEdit(tb_OperatingCosts_Comment.Text);
            if (lte.ShowDialog().Value)
            {
                tb_OperatingCosts_Comment.Text = lte.Text;
            }
        }

        /// <summary>
        /// Same long-text editing, applied to the quality comment box.
        /// </summary>
        private void btn_QualityCritreria_CommentEdit_Click(object sender, RoutedEventArgs e)
        {
            Wnd_LongTextEdit lte = new Wnd_LongTextEdit(tb_QualityCritreria_Comment.Text);
            if (lte.ShowDialog().Value)
            {
                tb_QualityCritreria_Comment.Text = lte.Text;
            }
        }

        /// <summary>
        /// Same long-text editing, applied to the participant-qualification comment box.
        /// </summary>
        private void btn_ParticipantQualificationCritreria_CommentEdit_Click(object sender, RoutedEventArgs e)
        {
            Wnd_LongTextEdit lte = new Wnd_LongTextEdit(tb_ParticipantQualificationCritreria_Comment.Text);
            if (lte.ShowDialog().Value)
            {
                tb_ParticipantQualificationCritreria_Comment.Text = lte.Text;
            }
        }

        /// <summary>
        /// Same long-text editing, applied to the material-resources comment box.
        /// </summary>
        private void btn_ParticipantMaterialResources_CommentEdit_Click(object sender, RoutedEventArgs e)
        {
            Wnd_LongTextEdit lte = new Wnd_LongTextEdit(tb_ParticipantMaterialResources_Comment.Text);
            if (lte.ShowDialog().Value)
            {
                tb_ParticipantMaterialResources_Comment.Text = lte.Text;
            }
        }

        /// <summary>
        /// Same long-text editing, applied to the experience comment box.
        /// </summary>
        private void btn_ParticipantExperience_CommentEdit_Click(object sender, RoutedEventArgs e)
        {
            Wnd_LongTextEdit lte = new Wnd_LongTextEdit(tb_ParticipantExperience_Comment.Text);
            if (lte.ShowDialog().Value)
            {
                tb_ParticipantExperience_Comment.Text = lte.Text;
            }
        }

        /// <summary>
        /// Same long-text editing, applied to the business-reputation comment box.
        /// </summary>
        private void btn_ParticipantBusinessReputation_CommentEdit_Click(object sender, RoutedEventArgs e)
        {
            Wnd_LongTextEdit lte = new Wnd_LongTextEdit(tb_ParticipantBusinessReputation_Comment.Text);
            if (lte.ShowDialog().Value)
            {
                tb_ParticipantBusinessReputation_Comment.Text = lte.Text;
            }
        }

        /// <summary>
        /// Same long-text editing, applied to the workforce-resources comment box.
        /// </summary>
        private void btn_ParticipantWorkforceResources_CommentEdit_Click(object sender, RoutedEventArgs e)
        {
            Wnd_LongTextEdit lte = new Wnd_LongTextEdit(tb_ParticipantWorkforceResources_Comment.Text);
            if (lte.ShowDialog().Value)
            {
                tb_ParticipantWorkforceResources_Comment.Text = lte.Text;
            }
        }

        /// <summary>
        /// Same long-text editing, applied to the delivery-date comment box.
        /// </summary>
        private void btn_DeliveryDate_CommentEdit_Click(object sender, RoutedEventArgs e)
        {
            Wnd_LongTextEdit lte = new Wnd_LongTextEdit(tb_DeliveryDate_Comment.Text);
            if (lte.ShowDialog().Value)
            {
                tb_DeliveryDate_Comment.Text = lte.Text;
            }
        }

        /// <summary>
        /// Same long-text editing, applied to the quality-assurance-date comment box; a false
        /// result leaves the box unchanged.
        /// </summary>
        private void btn_QualityAssuranceDate_CommentEdit_Click(object sender, RoutedEventArgs e)
        {
            Wnd_LongTextEdit lte = new Wnd_LongTextEdit(tb_QualityAssuranceDate_Comment.Text);
            if (lte.ShowDialog().Value)
            {
                tb_QualityAssuranceDate_Comment.Text = lte.Text;
            }
        }
    }
}
