/*
 * Commission voting calls: read commission info, create, update and delete commission sessions,
 * save votes and run automatic results for a lot. Sessions come back as ComissionSession objects
 * that SaveVoting and SaveBindingVoteForSession later take as a whole, together with a voting type
 * id.
 */
using System;
using Velvotra.Messages.Votings;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        #region Голосование комиссии

        public ComissionInfo GetComissionInfo(int competitionId)
        {
            return (ComissionInfo)CallMethod("GetComissionInfo", new object[] { competitionId });
        }

        public ComissionSession GetCompetitiveComissionSession(int sessionId)
        {
            return (ComissionSession)CallMethod("GetCompetitiveComissionSession", new object[] { sessionId });
        }

        public ComissionSession CreateCompetitiveComissionSession(int competitionId, int sessionTypeId, DateTime date, string place, int[] members)
        {
            return (ComissionSession)CallMethod("CreateCompetitiveComissionSession", new object[] { competitionId, sessionTypeId, date, place, members });
        }

        /// <summary>
        /// Both UpdateCompetitiveComissionSession overloads send the same operation name with four
        /// arguments. This one passes the member id array and returns the session; the other passes
        /// a session type id and returns a bool. The compiler picks the overload by the type of the
        /// fourth argument, int[] or int.
        /// </summary>
        public ComissionSession UpdateCompetitiveComissionSession(int sessionId, DateTime date, string place, int[] members)
        {
            return (ComissionSession)CallMethod("UpdateCompetitiveComissionSession", new object[] { sessionId, date, place, members });
        }

        public bool UpdateCompetitiveComissionSession(int sessionId, DateTime date, string place, int sessionTypeId)
        {
            return (bool)CallMethod("UpdateCompetitiveComissionSession", new object[] { sessionId, date, place, sessionTypeId });
        }

        public bool DeleteCompetitiveComissionSession(int sessionId)
        {
            return (bool)CallMethod("DeleteCompetitiveComissionSession", new object[] { sessionId });
        }

        public ComissionSession SaveVoting(ComissionSession comissionSession, int votingTypeId)
        {
            return (ComissionSession)CallMethod("SaveVoting", new object[] { comissionSession, votingTypeId });
        }

        public void SaveBindingVoteForSession(ComissionSession comissionSession, int votingTypeId)
        {
            CallMethod("SaveBindingVoteForSession", new object[] { comissionSession, votingTypeId });
        }

        /// <summary>
        /// mode and lotId are sent as they are; the bool comes from unboxing the reply value.
        /// </summary>
        public bool CompAutoItog(int competitionId, int mode, int lotId)
        {
            return (bool)CallMethod("CompAutoItog", new object[] { competitionId, mode, lotId });
        }

        #endregion
    }
}
