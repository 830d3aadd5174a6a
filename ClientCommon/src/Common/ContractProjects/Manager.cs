/*
 * Keeps one process-wide cache of contract-project data fetched through the server proxy. Load
 * fetches the list for the competition held in CompetitionId, with the given filters, and wraps
 * each header message in a ContractProject. It also stores the statuses and document types from
 * the same reply. Descriptions, Statuses and DocTypes return null until Load has run, so
 * CompetitionId should be set first. CreateContractProject takes its own competition id and raises
 * CreationException with the server's error strings when there are any.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Messages.ContractProjects;

namespace Velvotra.Common.ContractProjects
{
    public class Manager
    {
        public class CreationException : Exception
        {
            public string[] CreationErrors { get; private set; }

            public CreationException (string[] errors) : base("Ошибка создания проекта контракта")
            {
                this.CreationErrors = errors;
            }
        }

        #region Singleton

        private static object _guard = new object();
        private static Manager _instance = null;
        public static Manager Instance
        {
            get
            {
                // The lock means that threads reaching the first access together still get one
                // shared instance.
                lock (_guard)
                {
                    if (_instance == null)
                        _instance = new Manager();
                    return _instance;
                }
            }
        }

        private Manager()
        {
        }
        #endregion

        #region Messages
        Header[] _headerMessages = null;
        List<ContractProject> _headers = null;
        Status[] _statusMessages = null;
        DocumentType[] _docTypes = null;
        #endregion


        public void Load(Filters filters)
        {
            // Passes the current _competitionId as it is, which is null when CompetitionId was
            // never set.
            FetchListReply reply = ServerProxyCommon.Instance.FetchContractProjectsList(_competitionId, filters);
            _headerMessages = reply.FoundContractProjects;
            _headers = (from cpm in _headerMessages select new ContractProject(cpm)).ToList();
            _statusMessages = reply.Statuses;
            _docTypes = reply.DocTypes;
        }

        public List<ContractProject> Descriptions
        {
            get { return _headers; }
        }

        public Status[] Statuses
        {
            get { return _statusMessages; }
        }

        public DocumentType[] DocTypes
        {
            get { return _docTypes; }
        }

        public void CreateContractProject(int competitionId)
        {
            CreationReply reply = ServerProxyCommon.Instance.CreateContractProject(competitionId);
            // An empty Errors array counts as success. The cached list is not touched here and
            // changes only on the next Load.
            if (reply.Errors.Length > 0)
                throw new CreationException(reply.Errors);
        }

        private int? _competitionId;
        public int? CompetitionId { get { return _competitionId; } set { _competitionId = value; } }
    }
}
