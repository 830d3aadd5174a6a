/*
 * Wraps one CustomerAgreementPerformers message as an editable entity whose properties read and
 * write straight through to Source. Every state change is mirrored into Source.RowState, so the
 * row carries its Added, Modified or Deleted status when it is exported. Cloning copies Source by
 * serializing it, so the copy does not share the original's message object. After an import or
 * load, change notifications are raised for the user fields so that bindings re-read them.
 */
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Messages.Entities.CustomerAgreements;
using System;
using System.Linq.Expressions;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.CustomerAgreements.Performers.DataModel
{
    public class PerformerEntity : 
        EntityDataCustom<PerformerEntity, CustomerAgreementPerformers>
    {
        public PerformerEntity(IEntityCustom parent) : base(parent)
        {
            Source = new CustomerAgreementPerformers();
            SetEvent();
        }

        /// <summary>
        /// Uses the parent's control when there is a parent and falls back to this entity's own.
        /// The result is null if that control is not a PerformerControl.
        /// </summary>
        public PerformerControl Control => (Parent?.Control ?? base.Control) as PerformerControl;
        public override object UniqueId => CustomerAgreementPerformers_Id;

        #region Data

        /// <summary>
        /// The two ids write directly to Source, unlike the user fields below, which go through
        /// OnPropertyCached.
        /// </summary>
        public int CustomerAgreementPerformers_Id
        {
            get { return Source.CustomerAgreementPerformers_Id; }
            set { Source.CustomerAgreementPerformers_Id = value; }
        }
        public int CustomerAgreement_Id
        {
            get { return Source.CustomerAgreement_Id; }
            set { Source.CustomerAgreement_Id = value; }
        }
        public string User_Id
        {
            get { return Source.User_Id; }
            set { this.OnPropertyCached(value, Source, x => x.User_Id); }
        }
        public string User_Name
        {
            get { return Source.User_Name; }
            set { this.OnPropertyCached(value, Source, x => x.User_Name); }
        }
        public DateTime TS
        {
            get { return Source.TS; }
            set { this.OnPropertyCached(value, Source, x => x.TS); }
        }

        #endregion

        /// <summary>
        /// Lookup of users for this entity: each item's id is the hash code of its UserId string
        /// and its title is its UserName. PerformersForUser.Refresh clears and refills it.
        /// </summary>
        public UserEntity CrossUsers = new UserEntity() { GetId = (s) => s.UserId.GetHashCode(), GetTitle = (s) => s.UserName };

        #region Objective function

        protected static void OnStateChanged(IEntityCustom<CustomerAgreementPerformers> entity, object sender,
            StateChangedEventArgs e)
        {
            // Entities in the Ignore state keep whatever RowState they already have.
            if (entity.State != EntityState.Ignore)
            {
                // States not listed here leave RowState unchanged.
                switch (e.State)
                {
                    case EntityState.Added:
                        entity.Source.RowState = System.Data.DataRowState.Added;
                        break;
                    case EntityState.Unmodified:
                        entity.Source.RowState = System.Data.DataRowState.Unchanged;
                        break;
                    case EntityState.Deleted:
                        entity.Source.RowState = System.Data.DataRowState.Deleted;
                        break;
                    case EntityState.Modified:
                        entity.Source.RowState = System.Data.DataRowState.Modified;
                        break;
                }
            }
        }

        #endregion

        protected virtual void SetEvent()
        {
            this.StateChanged += (s, e) => OnStateChanged(this, s, e);
            // A performer created under another performer inherits that parent's
            // CustomerAgreement_Id.
            if (Parent != null && Parent is PerformerEntity)
            {
                var performer = Parent as PerformerEntity;
                Source.CustomerAgreement_Id = performer.CustomerAgreement_Id;
            }
        }

        protected override object CloneEx()
        {
            var clone = base.CloneEx() as PerformerEntity;
            // The handler captures clone, so state changes on the copy update the copy's own
            // Source.
            clone.StateChanged += (s, e) => OnStateChanged(clone, s, e);

            // Writing Source to a memory stream and reading it back gives the clone its own
            // CustomerAgreementPerformers instance.
            var stream = new System.IO.MemoryStream();
            try
            {
                Source.Write(stream);
                stream.Position = 0;
                clone.Source = new CustomerAgreementPerformers(stream);
            }
            finally
            {
                stream.Close();
                stream.Dispose();
            }

            return clone;
        }

        protected override bool ImportEx(CustomerAgreementPerformers source)
        {
            var result = base.ImportEx(source);

            // The base import replaces the data without notifying these cached properties, so they
            // are raised here. The ids get no notification.
            OnPropertyChanged("User_Id");
            OnPropertyChanged("User_Name");
            OnPropertyChanged("TS");

            return result;
        }

        protected override bool LoadEx(IEntityCustom<CustomerAgreementPerformers> entity)
        {
            var result = base.LoadEx(entity);

            OnPropertyChanged("User_Id");
            OnPropertyChanged("User_Name");
            OnPropertyChanged("TS");

            return result;
        }

        /// <summary>
        /// Display name that shows "Не определено" ("Not defined") when User_Name is null.
        /// </summary>
        public string UserName => User_Name??"Не определено";
    }
}
