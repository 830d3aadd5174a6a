/*
 * Groups proxy calls for reference lists, signatures and remarks on competition documents, remark
 * samples, standard order remarks, customer agreement performers, accreditation documents and
 * organization logins. Each method relays a fixed operation name to the server through CallMethod
 * and casts the returned value. Void methods discard the value, but they still throw
 * ClientTransportException when the reply is not OK. Single entities go straight into params,
 * while arrays are wrapped in an explicit object[]. The remark methods take the whole
 * CompetitionDocRemark, so the server receives the full object for edits, deletions and
 * fixed-state changes.
 */
using System;
using System.Collections.Generic;
using Velvotra.Messages;
using Velvotra.Messages.CandidateDocuments;
using Velvotra.Messages.CompetitionDocuments;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.CustomerAgreements;
using Velvotra.Messages.Orders;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        #region Справочники

        public OosIntegrationInterfaceStatus[] GetOosIntegrationInterfaceStatus()
        {
            return (OosIntegrationInterfaceStatus[])CallMethod("GetOosIntegrationInterfaceStatus");
        }

        /// <summary>
        /// The cast requires the server value to be a List&lt;CriteriaCharacteristicAvail&gt;
        /// itself; an array of the same items would fail the cast.
        /// </summary>
        public List<CriteriaCharacteristicAvail> GetCriteriaCharacteristicAvails()
        {
            return (List<CriteriaCharacteristicAvail>)CallMethod("GetCriteriaCharacteristicAvails");
        }

        #endregion

        #region Документы по торгам: подписи и замечания

        public CompetitionDocSign[] ListCompetitionDocSigns(int competitionDocId)
        {
            return (CompetitionDocSign[])CallMethod("ListCompetitionDocSigns", competitionDocId);
        }

        public CompetitionDocRemark[] GetCompetitionDocRemarks(int docId)
        {
            return (CompetitionDocRemark[])CallMethod("GetCompetitionDocRemarks", docId);
        }

        public void WriteCompetitionDocRemark(CompetitionDocRemark remark)
        {
            CallMethod("WriteCompetitionDocRemark", remark);
        }

        public void EditCompetitionDocRemark(CompetitionDocRemark remark)
        {
            CallMethod("EditCompetitionDocRemark", remark);
        }

        public void SetCompetitionDocRemarkDeleted(CompetitionDocRemark remark)
        {
            CallMethod("SetCompetitionDocRemarkDeleted", remark);
        }

        public void SetCompetitionDocRemarkFixed(CompetitionDocRemark remark)
        {
            CallMethod("SetCompetitionDocRemarkFixed", remark);
        }

        public void SetCompetitionDocRemarkUnFixed(CompetitionDocRemark remark)
        {
            CallMethod("SetCompetitionDocRemarkUnFixed", remark);
        }

        public CompetitionDocRemarkSample[] GetRemarkSamples()
        {
            return (CompetitionDocRemarkSample[])CallMethod("GetRemarkSamples");
        }

        public void WriteRemarkSample(CompetitionDocRemarkSample sample)
        {
            CallMethod("WriteRemarkSample", sample);
        }

        public void EditRemarkSample(CompetitionDocRemarkSample sample)
        {
            CallMethod("EditRemarkSample", sample);
        }

        public void DeleteRemarkSample(CompetitionDocRemarkSample sample)
        {
            CallMethod("DeleteRemarkSample", sample);
        }

        #endregion

        #region Типовые замечания к заявкам

        /// <summary>
        /// The standard remark text is keyed by OrderRemarksType; the dictionary is cast directly,
        /// so its key and value types must match exactly.
        /// </summary>
        public Dictionary<OrderRemarksType, string> GetOrderRemarksStandard()
        {
            return (Dictionary<OrderRemarksType, string>)CallMethod("GetOrderRemarksStandard");
        }

        public bool SaveOrderRemarkTypesActual(OrderRemarksType remarkType)
        {
            return (bool)CallMethod("SaveOrderRemarkTypesActual", remarkType);
        }

        public bool SaveOrderRemarksStandard(OrderRemarksStandard remarkStandard)
        {
            return (bool)CallMethod("SaveOrderRemarksStandard", remarkStandard);
        }

        #endregion

        #region Прочее

        public ErrorMessage[] CustomerAgreementPerformersSave(CustomerAgreementPerformers[] performers)
        {
            // performers is a reference-type array, so params would otherwise take it as the
            // argument array and send one argument per element; the explicit object[] keeps it as
            // one argument.
            return (ErrorMessage[])CallMethod("CustomerAgreementPerformersSave", new object[] { performers });
        }

        public AccreditationDocumentsInfo[] GetAccreditationDocuments(int candidateId)
        {
            return (AccreditationDocumentsInfo[])CallMethod("GetAccreditationDocuments", candidateId);
        }

        public void SaveAccreditationDocuments(AccreditationDocumentsInfo[] documents)
        {
            CallMethod("SaveAccreditationDocuments", new object[] { documents });
        }

        public LoginPass[] GetOrganizationCredentials(int? customerId)
        {
            // A null customerId is still sent, as the one null element of the params array.
            return (LoginPass[])CallMethod("GetOrganizationCredentials", customerId);
        }

        public void SetOrganizationCredentials(LoginPass[] logins, int? customerId)
        {
            // Both arguments go through params in expanded form, logins first and customerId
            // second.
            CallMethod("SetOrganizationCredentials", logins, customerId);
        }

        #endregion
    }
}
