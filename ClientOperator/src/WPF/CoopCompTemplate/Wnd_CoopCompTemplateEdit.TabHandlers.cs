/*
 * Holds the event handlers and refresh helpers of the joint-procurement template edit window.
 * Toolbar clicks open the criteria, rework-remark, required-documents and report windows for the
 * current Data record. Editor change handlers copy values into dependent fields of Data or reset
 * them. The medical-product and public-discussion handlers act only once IsDataLoaded is set, so
 * values assigned while the form is being filled do not cascade. The refresh methods push Data or
 * a computed flag into child controls, or set window flags such as IsOKPDForRuPreference.
 */
using DevExpress.Data;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Competition;
using Velvotra.Common.WPF.CommonForms;
using Velvotra.Common.WPF.Criteria;
using Velvotra.Client.Common.WPF.Lot;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WF = System.Windows.Forms;

namespace Velvotra.Client.Operator.WPF.CoopCompTemplate
{    
    /// <summary>
    /// Шаблон для совместных закупок
    /// </summary>
    public partial class Wnd_CoopCompTemplateEdit : DXWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Метод обновления плана платежей закупки
        /// </summary>
        private void RefreshPaymentCalendar()
        {
            // When the template has no payment calendar yet, a new one is created for Data.Id and
            // stored back in Data. This way the control always gets a non-null calendar, and its
            // edits land in Data.
            PaymentCalendar pc = Data.PaymentCalendar;
            if (pc == null)
            {
                pc = Data.GetNewPaymentCalendar(Data.Id);
                Data.PaymentCalendar = pc;
            }

            // Only the edit permission, the calendar and the day types come from the form; the
            // qualifier year, KOKS catalog, budget type and customer budget lists are passed
            // empty.
            uc_PaymentCalendar.Refresh(
                AllowEditPaymentCalendar,
                pc,
                new List<QualifierYear>(),
                new List<UniformEntity_CatalogKOKS>(),
                new List<TypeBudget>(),
                new List<CustomerBudget>(),
                Directories.DaysType
            );
            // These two flags are set after Refresh, so they override whatever Refresh assigned to
            // them.
            uc_PaymentCalendar.KOKSEnabled = false;
            uc_PaymentCalendar.CanSendPlanKbk = false;

        }


    

        #region Контроллеры формы

        /// <summary>
        /// The global parameter chooses the editor. One option is the uniform criteria window,
        /// typed for this template kind. The other is the older lot criteria editor, given the
        /// template name and true. Both open modally with this window as owner.
        /// </summary>
        private void BbiCriteria_ItemClick(object sender, ItemClickEventArgs e)
        {


            //если используются критерии уникальных закупок отличные от старых критериев лот
            if (Velvotra.Common.Parameters.Is.UseWnd_UniformLotCriteria == true)
            {
                var OenawindowCriteriaUniform = new Velvotra.Common.WPF.Criteria.Wnd_UniformLotCriteria(
               this.Data.Id,
               UniformLotCriteria.TypeEnum.ForCoopCompTemplate) { OwnerAny = this };
                OenawindowCriteriaUniform.ShowDialog();
            }
            else
            {
                Window f = new Wnd_LotCriteriaEdit(Data.Id, Data.Name, true);
                f.Owner = this;
                f.ShowDialog();
            }


        
        }

        // Показать причину возврата документа на доработку

        private void BbiRemarks_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The remark opens read-only, so nothing typed in the dialog is written back to Data.
            Wnd_InputComment w = new Wnd_InputComment("Причина возврата на доработку")
            {
                Comment = Data.ReturnOnReworkRemark,
                AllowEdit = false,
            };
            w.ShowDialog();
        }


        private void chbPublicDiscussion_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Switching public discussion off also switches off its publication in EIS. The
            // IsDataLoaded check keeps this reset from firing while the form is being populated.
            if (IsDataLoaded && !Data.PublicDiscussion)
                Data.PublicDiscussionInEis = false;
        }
        #endregion


        #region Печать


        private void bbiPreview_OnItemClick(object sender, ItemClickEventArgs e)
        {



            // Only a saved record with a positive Id can be previewed, because the report takes
            // that Id as its parameter.
            if (Data != null && Data.Id > 0)
            {
                try
                {
                    // The report is found by its mapping catalog key. A null result covers both a
                    // missing report and insufficient rights, as the message below states.
                    Velvotra.Common.Report report = ClientReport.List.GetReportByMappingCatalog("CoopCompTemplate");
                    if (report != null)
                    {
                        // The first report parameter receives the template Id.
                        report.Parameters[0].Value = Data.Id;
                        using (var form = new UniversalReportForm(report))
                        {
                            form.ShowDialog();
                        }
                    }
                    else
                    {
                        DevExpress.Xpf.Core.DXMessageBox.Show("Отчет не найден или у вас недостаточно прав для его выполнения.",
                            "Шаблон для совместных закупок", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
                catch { }
            }
        }

        #endregion

        #region Вкладка основные параметры
        // Если изменилась медтехника, то модифицировать все позиции

        private void ChMedicalProduct_EditValueChanged(object sender,
            EditValueChangedEventArgs e)
        {
            if (IsDataLoaded)
            {
                // Every non-deleted position receives the template's medical product value,
                // keeping the positions in step with the header; rows marked deleted are left
                // unchanged.
                if (Data.Positions.Any(p => p.RowState != DataRowState.Deleted))
                {
                    Data.Positions
                        .Where(p => p.RowState != DataRowState.Deleted)
                        .ForEach(x =>
                        {
                            x.MedicalProduct = Data.MedicalProduct;
                        });
                }
            }
        }

        private void ChMedicalProduct_EditValueChanging(object sender,
            EditValueChangingEventArgs e)
        {

        }
        #endregion

        #region Вкладка коллекций

        private void bbiRequiredDocuments_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // A missing competition type is passed as -1, and the document list is loaded
            // according to the current edit permission.
            Wnd_CompetitionRequiredDoc w = new Wnd_CompetitionRequiredDoc(Data.CompType ?? -1,
                Data.GetRequiredDocuments(AllowEdit))
            {
                AllowEdit = AllowEdit,
            };
            // Changes are committed to Data only when the dialog returns true; closing it any
            // other way discards them.
            if (w.ShowDialog() == true)
            {
                Data.CommitChanges(w.RequiredDocumentsWithChanges);
            }
        }


        #endregion

        #region Протоколы результатов

        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {

        }

        #endregion

        #region Для Единые требования к Поставляемым товарам, выполняемым работам, оказываемым услугам
        /// <summary>
        /// Обновить закладку Единые требования к Поставляемым товарам, выполняемым работам, оказываемым услугам (Для ОКПД2=32.50.50.190 и национального проекта)
        /// </summary>
        private void Refresh_IsOKPDForRu126nAndNationalProject_UniformPreference()
        {
            // Hands the current national-project flag to the uniform preference control so it can
            // rebuild that tab.
            uniform_Preference.Refresh_IsOKPDForRu126nAndNationalProject_UniformPreference(this.IsOKPDForRu126nAndNationalProject);
        }


        private void beNationalProject_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // A null value, a single space or an empty string counts as no project selected.
            // Data.NationalProjectCode equal to "00" also counts as none. The first three checks
            // look at the new editor value, while the last reads the code already in Data.
            if (e.NewValue == null || e.NewValue.ToString() == " " || e.NewValue.ToString() == string.Empty || Data.NationalProjectCode == "00")
            {
                IsSelectedNationalProject = false;
            }
            else
            {
                IsSelectedNationalProject = true;
            }
        }


        #region Обновить закладку - Единые требования к Поставляемым товарам, выполняемым работам, оказываемым услугам (Для ОКПД2 входящего в перечень Постановления Правительства Российской Федерации от 16 сентября 2016 г. № 925 (910)) обновляем закладку

        #region Обновление закладки "Условия поставки" для ОКПД входящий в перечень Постановления Правительства Российской Федерации от 16 сентября 2016 г. № 925 (910)

        /// <summary>
        /// Обновляет закладку "Условия поставки" для ОКПД входящий в перечень Постановления Правительства Российской Федерации от 16 сентября 2016 г. № 925 (910) при изменении ОКПД в позиции плана закупки закупаемой продукции
        /// </summary>
        private void RefreshIsOKPDForRuPreference()
        {
            // Without a positions collection, the flag keeps whatever value it had.
            if (Data.Positions == null)
                return;

            // The scan stops at the first non-deleted position on the preference list. For
            // example, with flags [false, true, false] it sets the flag to true and returns at the
            // second position. Only when no position qualifies does the flag become false.
            foreach (var position in Data.Positions.Where(p => p.RowState != System.Data.DataRowState.Deleted).ToArray<Velvotra.Messages.Entities.Position>())
            {
                // если ОКПДФ позиции входит в спиоск OKPDForRuPreference2List Постановления Правительства Российской Федерации от 16 сентября 2016 г. № 925 (910)
                if (position.ForRuPreference2List)
                {
                    IsOKPDForRuPreference = true;
                    return;
                }
            }
            //если нет позиций входящих в спиоск OKPDForRuPreference2List Постановления Правительства Российской Федерации от 16 сентября 2016 г. № 925 (910)
            IsOKPDForRuPreference = false;
        }

        #endregion

        #endregion
        #endregion

        #region Дополнительно
        private void cbOwner_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Looks up the directory entry whose Value equals Data.Owner and copies its name into
            // OwnerName; when no entry matches, OwnerName becomes null.
            Data.OwnerName = Directories.Owners.FirstOrDefault(x => x.Value == Data.Owner)?.Name.ToString();           
        }
        #endregion
    
    }
}
