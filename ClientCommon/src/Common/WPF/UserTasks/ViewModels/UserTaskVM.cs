/*
 * Wraps one UserTask for display, reading each column straight from the wrapped entity and
 * deriving whether the task is overdue and how much of its allowed time has passed. A deadline
 * counts to the last second of the planned close day. A task whose type has an indefinite term, or
 * that has no planned date, is never overdue and has a coefficient of zero.
 */
using System;
using DevExpress.Mvvm;
using Velvotra.Messages.Entities.UserTasks;

namespace Velvotra.Common.WPF.UserTasks.ViewModels
{
    public class UserTaskVM : BaseViewModel
    {
        #region Fields

        private UserTask _source = new UserTask();

        #endregion

        #region ConstructorsAndDestructor

        public UserTaskVM(UserTask source)
        {
            Source = source;
        }

        #endregion

        #region Properties

        public UserTask Source
        {
            get
            {
                return _source;
            }

            set
            {
                _source = value;
                OnPropertyChanged("");
            }
        }

        public int Id
        {
            get { return Source.Id; }
        }

        public string TypeName
        {
            get { return Source.TaskType.Name; }
        }

        public string ReestrNumber
        {
            get { return Source.EntitySource.ReestrNumber; }
        }

        public string EntitySourceTypeName
        {
            get { return Source.EntitySource.EntitySourceTypeName; }
        }


        public Constants.EntityTypes EntitySourceTypeId
        {
            get { return Source.EntitySource.EntitySourceTypeId; }
        }

        public Constants.EntityTypes NavigationSourceTypeId
        {
            get { return Source.NavigationEntity.EntitySourceTypeId; }
        }

        public int SourceId
        {
            get { return Source.EntitySource.SourceId; }
        }

        public bool IndefiniteTerm
        {
            get { return Source.TaskType.IndefiniteTerm; }
        }

        public DateTime CreationDate
        {
            get { return Source.CreationDate; }
        }

        public DateTime? PlannedCloseDate
        {
            get { return Source.PlannedCloseDate; }
        }

        public bool IsExpired
        {
            get
            {
                if (!IndefiniteTerm)
                {
                    if (PlannedCloseDate != null)
                        return DateTime.Now > PlannedCloseDateEndDay;
                }

                return false;
            }
        }

        public DateTime PlannedCloseDateEndDay
        {
            get
            {
                // A missing date maps to DateTime.MinValue. IsExpired and ExpirationCoefficient
                // check PlannedCloseDate before reading this value.
                return (PlannedCloseDate == null)
                    ? DateTime.MinValue
                    : ((DateTime)PlannedCloseDate).Date.AddHours(23).AddMinutes(59).AddSeconds(59);
            }
        }

        public double ExpirationCoefficient
        {
            get
            {
                if (PlannedCloseDate == null || IndefiniteTerm)
                {
                    return 0;
                }

                // The elapsed share of the span from creation to the end of the planned day.
                // Example: created at midnight on the 1st, due on the 10th (ending 23:59:59) and
                // now midnight on the 6th gives about 1 - 5/10 = 0.5. The value exceeds 1 once the
                // task is overdue and is negative if now is before CreationDate.
                return (1 - (double)(PlannedCloseDateEndDay.Ticks - DateTime.Now.Ticks) /
                       (PlannedCloseDateEndDay.Ticks - CreationDate.Ticks));
            }
        }

        #endregion
    }
}
