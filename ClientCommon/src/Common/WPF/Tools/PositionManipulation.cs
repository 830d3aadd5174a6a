/*
 * Transfers field values between plan positions. CopyTo copies from a source to a target only the
 * field groups switched on in a PositionFields object, and takes a drug branch or a non-drug
 * branch according to the target's DrugPurchase flag. CreateMultiplePosition builds one model
 * position for editing several positions at once. It starts from a copy of the first position, and
 * for each group whose value differs in any later position it clears that group on the model
 * through a Reset helper and switches the flag off. The returned model and the changed fields
 * together therefore describe only what all positions share. AutomaticLaw sets the RuPreference
 * and ForRuPreference2List flags from the owner's national-project answer.
 */
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Velvotra.Common.WPF.Tools
{
    public static class PositionManipulation
    {
        /// <summary>
        /// Evaluates IsNationalProject once and applies the answer to every position whose actual
        /// OKPD is real; the other positions are left untouched.
        /// </summary>
        public static void AutomaticLaw(IHasNationalProject odj, List<Position> positions)
        {
            var nacProject = odj.IsNationalProject();

            foreach (var position in positions.Where(p=>p.OkpdActual.IsReal))
            {
                 ByNationalProject(nacProject, position);
            }
        }

        public static void AutomaticLaw(IHasNationalProject odj, Position position)
        {
            ByNationalProject(odj.IsNationalProject(), position);
        }

        /// <summary>
        /// A null answer leaves the position unchanged. Otherwise the two flags take opposite
        /// values: a national project gives RuPreference false and ForRuPreference2List true, and a
        /// non-national one gives the reverse. Only positions whose actual OKPD has
        /// ForRuPreference2List set are changed.
        /// </summary>
        private static void ByNationalProject(bool? isNationalProject, Position position)
        {
            if (isNationalProject == null) return;
            if (position.OkpdActual.ForRuPreference2List && position.OkpdActual.ForRuPreference2List)
            {
                position.RuPreference = !isNationalProject.Value;
                position.ForRuPreference2List = isNationalProject.Value;
            }
        }

        /// <summary>
        /// Копирование данных позиции source на позицию target
        /// только  для тех полей , которые есть в fields == true
        /// </summary>
        /// <param name="source">источник</param>
        /// <param name="target">цель</param>
        /// <param name="fields">поля которые необходимо перенести</param>
        public static void CopyTo(Position source, Position target, PositionFields fields)
        {
            // The branch follows the target's DrugPurchase flag, not the source's. For a non-drug
            // target the drug-only groups (Mnn, Medications, Jnvlp, IsJnvlp,
            // MustSpecifyDrugPackage) are ignored. For a drug target, Classification,
            // Characteristics and AddCharacteristicInfoReason are ignored, and the name arrives
            // only through Mnn.
            if (!target.DrugPurchase)// ОКПД для МНН будет копироваться отдельно, ниже
            {
                if (fields.Classification)
                {
                    target.OkpdId = source.OkpdId;
                    target.OkpdCode = source.OkpdCode;
                    target.OkpdName = source.OkpdName;
                    target.OkpdActual.Fill(source.OkpdActual, true);
                    target.TruId = source.TruId;
                    target.TruCode = source.TruCode;
                    target.TruName = source.TruName;
                }

                // Copying a classification that has a TruId also brings over the characteristics
                // and the name, even when their own flags are off.
                if (fields.Characteristics || (fields.Classification && source.TruId != null))
                {
                    // An empty source list leaves the target's characteristics as they are instead
                    // of clearing them.
                    if (source.Characteristics.Any())
                    {
                        target.CommitCharacteristic(source.Characteristics);
                    }
                }

                if (fields.Name || (fields.Classification && source.TruId != null))
                {
                    target.Name = source.Name;
                }

                if (fields.AddCharacteristicInfoReason)
                {
                    target.AddCharacteristicInfoReason = source.AddCharacteristicInfoReason;
                }
            }
            else
            {

                if (fields.Mnn)
                {
                    target.Name = source.Name;
                    target.OkpdId = source.OkpdId;
                    target.OkpdCode = source.OkpdCode;
                    target.OkpdName = source.OkpdName;
                    target.OkpdActual.Fill(source.OkpdActual, true);
                    target.MnnName = source.MnnName;
                    target.MnnId = source.MnnId;
                }
                if (fields.Mnn || fields.Medications)
                {
                    target.GroupId = source.GroupId;
                    target.GroupName = source.GroupName;
                    target.IsDrugInterchange = source.IsDrugInterchange;

                    // Medications are replaced from the whole source position, after the group and
                    // the interchange flag have been copied.
                    target.ReplaseMedications(source);
                }
                if (fields.Jnvlp)
                {
                    target.JnvlpId = source.JnvlpId;
                    target.JnvlpName = source.JnvlpName;
                }
                if (fields.IsJnvlp)
                {
                    target.IsJnvlp = source.IsJnvlp;
                }


                if (fields.MustSpecifyDrugPackage)
                {
                    target.MustSpecifyDrugPackage = source.MustSpecifyDrugPackage;
                    target.SpecifyDrugPackageReason = source.SpecifyDrugPackageReason;
                }
            }

            if (fields.MeasureUnit)
            {
                target.EnumOkeuId = source.EnumOkeuId;
                target.EnumOkeuCode = source.EnumOkeuCode;
                target.EnumOkeuName = source.EnumOkeuName;
            }

            if (fields.DeliveryWorksId)
            {
                target.DeliveryWorksId = source.DeliveryWorksId;
            }
            if (fields.LegalProhibition)
            {
                // Legal-prohibition data is kept on Okpd, not on OkpdActual, and is copied by
                // CatalogCrossLink together with the three related flags.
                Velvotra.Messages.Entities.CatalogCrossLink.LegalProhibitionCopyTo(source.Okpd, target.Okpd);
                target.Stent = source.Stent;
                target.EssentialMedicines = source.EssentialMedicines;
                target.BanSoftware = source.BanSoftware;
            }
            if (fields.Comment)
            {
                target.Comment = source.Comment;
            }
            if (fields.Price)
            {
                target.Price = source.Price;
                // For an interchangeable drug purchase, each target medication gets a price
                // derived from the new position price by CalculatePrice. The loop runs over the
                // target's medications, which the Medications step above may already have
                // replaced.
                if (source.DrugPurchase && source.IsDrugInterchange)
                {
                    foreach (var medication in target.Medications)
                    {
                        medication.Price = medication.CalculatePrice(source.Price);
                    }
                }
            }
            if (fields.MinRequirement)
            {
                // The minimum requirement is stored as the characteristics property of the
                // position, so it is moved with GetPropertyValue and SetProperty rather than as a
                // plain field.
                target.SetProperty(PositionProperty.CHARACTERISTICS_PROPERTY_ID, source.GetPropertyValue(PositionProperty.CHARACTERISTICS_PROPERTY_ID));
            }
            if (fields.Indicators)
            {
                target.CommitIndicators(source.Indicators);
            }
        }

        /// <summary>
        /// Returns null for a null or empty list. With a single position, no comparison runs and
        /// the model is that position's copy, with the flags as left by Set and the drug
        /// adjustment. The fields object passed in is changed in place and afterwards tells the
        /// caller which groups hold a common value.
        /// </summary>
        public static Position CreateMultiplePosition(System.Collections.Generic.List<Position> positions, PositionFields fields)
        {
            if (positions == null || positions.Count == 0)
            {
                return null;
            }
            // The first position serves as the reference, and every later one is compared against
            // this model.
            Position model = positions.First().GetCopy(-1);
            // Set runs first. For a non-drug model, the five drug-only groups are then switched
            // off, so they are neither compared here nor copied later.
            fields.Set();
            if (!model.DrugPurchase)
            {
                fields.Mnn = false;
                fields.IsJnvlp = false;
                fields.Medications = false;
                fields.Jnvlp = false;
                fields.MustSpecifyDrugPackage = false;
            }

            if (positions.Count > 1)
            {
                // Each check runs only while its flag is still on; after a group mismatches, its
                // reset switches the flag off and later positions are not compared for it.
                // Example: prices 10, 10, 12 match at index 1 and reset at index 2, leaving Price
                // null and fields.Price false.
                for (int i = 1; i < positions.Count; i++)
                {
                    var pos = positions[i];

                    if (fields.AddCharacteristicInfoReason)
                    {
                        // The reason is dropped when it differs, and also when the model has a TRU
                        // and any non-deleted manual characteristic. That second test looks only
                        // at the model, so it takes effect on the first comparison.
                        if (model.AddCharacteristicInfoReason != pos.AddCharacteristicInfoReason ||
                        (model.TruId.HasValue && model.Characteristics.Any(p => !p.IsDeleted && p.IsManual)))
                        {
                            ResetAddCharacteristicInfoReason(model, fields);
                        }
                    }

                    if (fields.Characteristics)
                    {
                        // Characteristics count as equal only when the TruId is the same, the
                        // number of non-deleted entries is the same, and every model
                        // characteristic has a match in the other position.
                        if (model.TruId != pos.TruId ||
                            model.Characteristics.Count(p => !p.IsDeleted) != pos.Characteristics.Count(p => !p.IsDeleted)
                            || !model.Characteristics.All(pc => pos.Characteristics.Any(sc => TruCharacteristic.Equals(pc, sc))))
                        {
                            ResetCharacteristics(model, fields);
                        }
                    }

                    // A different TruId clears the name even when the names are equal, so a name
                    // is shared only between positions under the same TRU.
                    if (fields.Name)
                    {
                        //Allow mass filling of the name only for normal positions
                        if (model.TruId != pos.TruId || model.Name != pos.Name)
                        {
                            ResetName(model, fields);
                        }
                    }

                    if (fields.Classification)
                    {
                        // Classification stays shared only when both the TRU id and the OKPD id
                        // agree.
                        if (!(model.TruId == pos.TruId && model.OkpdId == pos.OkpdId))
                        {
                            ResetClassification(model, fields);
                        }
                    }
                    if (fields.MeasureUnit)
                    {
                        if (model.EnumOkeuId != pos.EnumOkeuId)
                        {
                            ResetMeasureUnit(model, fields);
                        }
                    }
                    
                    if (fields.LegalProhibition)
                    {
                        // Compares the legal-prohibition part of Okpd through CatalogCrossLink,
                        // together with the three flags that CopyTo moves with it.
                        if (!CatalogCrossLink.EqualLegalProhibition(model.Okpd, pos.Okpd)
                        || model.Stent != pos.Stent
                        || model.EssentialMedicines != pos.EssentialMedicines
                        || model.BanSoftware != pos.BanSoftware)
                        {
                            ResetLegalProhibition(model, fields);
                        }
                    }

                    if (fields.Mnn)
                    {
                        // The MNN is compared by name, id and group id; any difference resets it.
                        if (model.MnnName != pos.MnnName
                        || model.MnnId != pos.MnnId
                        || model.MnnGroupId != pos.MnnGroupId)
                        {
                            ResetMnn(model, fields);
                        }
                    }

                    if (fields.Medications)
                    {
                        // Compared together with the interchange flag, which CopyTo transfers in
                        // the same group.
                        if (!Position.EqualMedications(model.Medications, pos.Medications)
                        || model.IsDrugInterchange != pos.IsDrugInterchange)
                        {
                            ResetMedications(model, fields);
                        }
                    }

                    if (fields.Jnvlp)
                    {
                        if (model.JnvlpId != pos.JnvlpId)
                        {
                            ResetJnvlp(model, fields);
                        }
                    }

                    if (fields.IsJnvlp)
                    {
                        if (model.IsJnvlp != pos.IsJnvlp)
                        {
                            ResetIsJnvlp(model, fields);
                        }
                    }

                    if (fields.MustSpecifyDrugPackage)
                    {
                        if (model.MustSpecifyDrugPackage != pos.MustSpecifyDrugPackage
                        || model.SpecifyDrugPackageReason != pos.SpecifyDrugPackageReason)
                        {
                            ResetMustSpecifyDrugPackage(model, fields);
                        }
                    }
                    if (fields.Comment)
                    {
                        if (model.Comment != pos.Comment)
                        {
                            ResetComment(model, fields);
                        }
                    }
                    if (fields.Price)
                    {
                        if (model.Price != pos.Price)
                        {
                            ResetPrice(model, fields);
                        }
                    }
                    if (fields.MinRequirement)
                    {
                        // Compared through Position.EqualMinRequirement, because the value is
                        // stored in a property rather than a field.
                        if (!Position.EqualMinRequirement(model, pos))
                        {
                            ResetMinRequirement(model, fields);
                        }
                    }
                    // A mismatch in indicators clears them and turns off the Indicators flag.
                    if (fields.Indicators)
                    {
                        if (!Position.EqualIndicators(model, pos))
                        {
                            ResetIndicators(model, fields);
                        }
                    }
                }
            }
            return model;
        }

        private static void ResetIndicators(Position position, PositionFields fields)
        {
            position.DeleteIndicators();
            fields.Indicators = false;
        }

        private static void ResetMinRequirement(Position position, PositionFields fields)
        {
            // Clears the value by writing an empty string into the characteristics property.
            position.SetProperty(PositionProperty.CHARACTERISTICS_PROPERTY_ID, string.Empty);
            fields.MinRequirement = false;
        }

        private static void ResetPrice(Position position, PositionFields fields)
        {
            // Price becomes null rather than zero, so the model holds no common price.
            position.Price = null;
            fields.Price = false;
        }

        private static void ResetComment(Position position, PositionFields fields)
        {
            position.Comment = string.Empty;
            fields.Comment = false;
        }

        private static void ResetMustSpecifyDrugPackage(Position position, PositionFields fields)
        {
            position.MustSpecifyDrugPackage = false;
            position.SpecifyDrugPackageReason = string.Empty;
            fields.MustSpecifyDrugPackage = false;
        }

        private static void ResetIsJnvlp(Position position, PositionFields fields)
        {
            position.IsJnvlp = false;
            fields.IsJnvlp = false;
        }

        private static void ResetJnvlp(Position position, PositionFields fields)
        {
            position.JnvlpId = null;
            position.JnvlpName = string.Empty;
            fields.Jnvlp = false;
        }

        private static void ResetMedications(Position position, PositionFields fields)
        {
            // The drug change reason info is cleared together with the medications.
            position.ClearDrugChangeReasonInfo();
            position.DeleteMedications();
            fields.Medications = false;
        }

        private static void ResetMnn(Position position, PositionFields fields)
        {
            // Calls ResetMedications, ResetName and ResetIsJnvlp, so one MNN mismatch switches off
            // four flags: Medications, Name, IsJnvlp and Mnn.
            ResetMedications(position, fields);
            ResetName(position, fields);
            ResetIsJnvlp(position, fields);
            position.MnnId = null;
            position.MnnName = string.Empty;
            position.MnnGroupId = null;
            position.MnnGroupName = string.Empty;
            fields.Mnn = false;
        }

        private static void ResetLegalProhibition(Position position, PositionFields fields)
        {
            position.Stent = null;
            position.EssentialMedicines = null;
            position.BanSoftware = null;
            // Clears the three flags and then refills Okpd from OkpdActual through Fill.
            position.Okpd.Fill(position.OkpdActual, false);
            fields.LegalProhibition = false;
        }

        private static void ResetAddCharacteristicInfoReason(Position position, PositionFields fields)
        {
            position.AddCharacteristicInfoReason = string.Empty;
            fields.AddCharacteristicInfoReason = false;
        }

        private static void ResetMeasureUnit(Position position, PositionFields fields)
        {
            position.EnumOkeuId = null;
            position.EnumOkeuName = string.Empty;
            position.EnumOkeuCode = string.Empty;
            fields.MeasureUnit = false;
        }

        private static void ResetClassification(Position position, PositionFields fields)
        {
            // Clears the OKPD and TRU ids and switches off Classification.
            position.OkpdId = null;
            position.TruId = null;
            fields.Classification = false;
        }

        private static void ResetName(Position position, PositionFields fields)
        {
            position.Name = string.Empty;
            fields.Name = false;
        }

        private static void ResetCharacteristics(Position position, PositionFields fields)
        {
            position.DeleteCharacteristics();
            fields.Characteristics = false;
        }
    }
}
