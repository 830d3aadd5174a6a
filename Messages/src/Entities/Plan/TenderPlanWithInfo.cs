/*
 * Bundles a plan with three lists and writes them to one stream as count-prefixed lists of edit
 * resumes, contract service users and organization users, followed by the plan itself. The stream
 * constructor reads them back in that order. State reports the plan's own state, so marking the
 * plan changes what this wrapper reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velvotra.Common;
using Velvotra.Messages.Entities.Plan.Plan2014;
using Velvotra.Serialization;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.Plan
{
    [DataContract]
    public class TenderPlanWithInfo : ISerializable
    {
        [DataMember(Name = "_resumes")]
        List<PlanEditRezume> _resumes = new List<PlanEditRezume>();

        [DataMember(Name = "_customerContractService")]
        List<ContractServiceUser> _customerContractService = new List<ContractServiceUser>();

        [DataMember(Name = "_orgnizationUsers")]
        List<MyItems> _orgnizationUsers = new List<MyItems>();

        [DataMember(Name = "_tenderPlan")]
        TenderPlan _tenderPlan = new TenderPlan();

        [DataMember(Name = "TenderPlan")]
        public TenderPlan TenderPlan { get => _tenderPlan; set => _tenderPlan = value; }

        /// <summary>
        /// Reads through to the plan and ignores assignments, so a deserializer that sets State has
        /// no effect. The getter needs TenderPlan to be non-null.
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State { get => _tenderPlan.State; private set { } }

        [DataMember(Name = "Resumes")]
        public List<PlanEditRezume> Resumes { get => _resumes; set => _resumes = value; }

        [DataMember(Name = "CustomerContractService")]
        public List<ContractServiceUser> CustomerContractService { get => _customerContractService; set => _customerContractService = value; }

        [DataMember(Name = "OrgnizationUsers")]
        public List<MyItems> OrgnizationUsers
        {
            get { return _orgnizationUsers; }
            set { _orgnizationUsers = value; }
        }

        /// <summary>
        /// Built fresh from OrgnizationUsers on each call and null when that list is null. It has
        /// no DataMember, so it is not serialized.
        /// </summary>
        public List<string> OrgnizationUsersNames { 
            get 
            {
                return OrgnizationUsers != null ? OrgnizationUsers.Select(x => x.Name).ToList() : null;
            } 
        }

        public TenderPlanWithInfo()
        {
        }

        public TenderPlanWithInfo(Stream stream)
        {
            var reader = new BinaryReader(stream);
            // Each count is an Int32 read before its items, and the same variable holds all three
            // counts in turn.
            var resumeCount = reader.ReadInt32();
            for (int i = 0; i < resumeCount; i++)
            {
                // Item constructors read from the same stream this reader wraps, so each must
                // consume exactly the bytes its Write produced, or every later field shifts.
                _resumes.Add(new PlanEditRezume(stream));
            }

            resumeCount = reader.ReadInt32();
            for (int i = 0; i < resumeCount; i++)
            {
                _customerContractService.Add(new ContractServiceUser(stream));
            }

            //Кол-во пользователей организации
            resumeCount = reader.ReadInt32();
            for (int i = 0; i < resumeCount; i++)
                _orgnizationUsers.Add(new MyItems(stream));

            _tenderPlan = new TenderPlan(stream);
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            // Counts are taken from the lists, so none of the three may be null here, even though
            // the setters accept null.
            writer.Write(_resumes.Count);
            foreach (var resume in _resumes)
                resume.Write(stream);

            writer.Write(_customerContractService.Count);
            foreach (var resume in _customerContractService)
                resume.Write(stream);

            writer.Write(_orgnizationUsers.Count);
            foreach (var myItem in _orgnizationUsers)
                myItem.Write(stream);

            _tenderPlan.Write(stream);
        }
    }
}
