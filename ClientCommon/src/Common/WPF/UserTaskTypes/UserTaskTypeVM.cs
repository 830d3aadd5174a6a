/*
 * Wraps one UserTaskType entity for editing in the catalog grid. Apart from Id, the setters write
 * straight into Source, skip writes of an equal value, raise change notifications and then call
 * CompareWithSource. CompareWithSource restores the original row state once the values match again
 * the copy taken at construction. The term fields keep each other consistent: a missing or
 * non-positive day count means an indefinite term, and setting an indefinite term clears the
 * count. Grid validation comes through IDataErrorInfo, while the change state, storage state and
 * customization flag are read from the entity.
 */
using System;
using System.ComponentModel;
using Velvotra.Messages.Entities.UserTasks;

namespace Velvotra.Common.WPF.UserTaskTypes
{
    /// <summary>
    /// Модель для отображения типа задачи пользователя
    /// </summary>
    public class UserTaskTypeVM : BaseViewModel, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// Both placeholders are replaced in the constructor, and the one in _originalSource is
        /// what CompareWithSource compares against.
        /// </summary>
        private UserTaskType _source = new UserTaskType();

        private UserTaskType _originalSource = new UserTaskType();

        #endregion Fields

        #region Properties

        /// <summary>
        /// Base Data Class
        /// </summary>
        public UserTaskType Source
        {
            get => _source;
            set
            {
                _source = value;

                // An empty property name tells WPF bindings that every property may have changed,
                // since all of them read from Source.
                OnPropertyChanged("");
            }
        }

        /// <summary>
        /// Идентификатор
        /// </summary>
        public int Id
        {
            get => Source.Id;
            set
            {
                // Unlike the other setters, Id has no equality check and does not call
                // CompareWithSource.
                Source.Id = value;

                OnPropertyChanged(nameof(Id));
            }
        }

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name
        {
            get => Source.Name;
            set
            {
                if (Source.Name == value)
                    return;

                Source.Name = value;

                OnPropertyChanged(nameof(Name));
                // IsChanged is raised right after the write, and CompareWithSource raises it again
                // if it resets the row state.
                OnPropertyChanged(nameof(IsChanged));
                CompareWithSource();
            }
        }

        /// <summary>
        /// Количество дней на выполнение
        /// </summary>
        public int? DaysQuantity
        {
            get => Source.DaysQuantity;
            set
            {
                if (Source.DaysQuantity == value)
                    return;

                Source.DaysQuantity = value;

                // Null, zero and negative counts are stored as null and switch the term to
                // indefinite. For example, 0 becomes null with IndefiniteTerm true, while 5 is
                // kept and clears IndefiniteTerm.
                if (Source.DaysQuantity.GetValueOrDefault() <= 0)
                {
                    // Source is updated before IndefiniteTerm is set, so that setter's
                    // DaysQuantity = null hits the equality check and returns instead of
                    // recursing.
                    Source.DaysQuantity = null;
                    IndefiniteTerm = true;
                }
                else
                {
                    IndefiniteTerm = false;
                }

                OnPropertyChanged(nameof(DaysQuantity));
                OnPropertyChanged(nameof(IsChanged));
                CompareWithSource();
            }
        }

        /// <summary>
        /// Признак актуальности
        /// </summary>
        public bool Actual
        {
            get => Source.Actual;
            set
            {
                if (Source.Actual == value)
                    return;

                Source.Actual = value;

                OnPropertyChanged(nameof(Actual));
                OnPropertyChanged(nameof(IsChanged));
                CompareWithSource();
            }
        }

        /// <summary>
        /// Признак расчета на рабочие дни
        /// </summary>
        public bool UseWorkday
        {
            get => Source.UseWorkday;
            set
            {
                if (Source.UseWorkday == value)
                    return;

                Source.UseWorkday = value;

                OnPropertyChanged(nameof(UseWorkday));
                OnPropertyChanged(nameof(IsChanged));
                CompareWithSource();
            }
        }

        /// <summary>
        /// Признак бессрочности
        /// </summary>
        public bool IndefiniteTerm
        {
            get => Source.IndefiniteTerm;
            set
            {
                if (Source.IndefiniteTerm == value)
                    return;

                Source.IndefiniteTerm = value;

                if (value)
                {
                    // Source.IndefiniteTerm is already true at this point, so when the
                    // DaysQuantity setter sets IndefiniteTerm to true again, it returns at the
                    // equality check. Setting the flag to false leaves the day count untouched.
                    DaysQuantity = null;
                }

                OnPropertyChanged(nameof(IndefiniteTerm));
                OnPropertyChanged(nameof(IsChanged));
                CompareWithSource();
            }
        }

        /// <summary>
        /// Признак того, что этот тип задач - кастомизация
        /// </summary>
        public bool IsCustomization => Source.IsCustomization;

        /// <summary>
        /// Признак того, что данные были изменены
        /// </summary>
        public bool IsChanged => Source.IsChanged;

        /// <summary>
        /// Признак того, что запись есть в базе
        /// </summary>
        public bool IsReal => Source.IsReal;

        /// <summary>
        /// Строка ошибок для формы в режиме накладывания ошибочки внизу
        /// </summary>
        public string Error
        {
            get
            {
                // The indexer returns null for any column other than these three, so only these
                // can make the row invalid.
                if (this["Name"] == null
                    && this["DaysQuantity"] == null
                    && this["IndefiniteTerm"] == null)
                    return null;
                else
                    return "Исправьте значения.";
            }
        }

        /// <summary>
        /// Свойство ошибки для поля, которое будет определяться документом
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "Name":
                        {
                            if (!string.IsNullOrWhiteSpace(Name))
                                return null;
                            else
                                return "Наименование обязательно для заполнения";
                        }
                    case "DaysQuantity":
                        {
                            // A null count passes, because a lifted comparison with null is false.
                            // The DaysQuantity setter never stores values of zero or less, so this
                            // only reports negatives that got into the entity some other way.
                            if (!(DaysQuantity < 0) || IndefiniteTerm)
                                return null;
                            else
                                return "Количество дней должно быть положительным";
                        }
                    case "IndefiniteTerm":
                        {
                            // Flags a row that has neither a day count nor the indefinite flag,
                            // for example an entity received in that state.
                            if (DaysQuantity == null && !IndefiniteTerm)
                                return "Необходима отметка о бессрочности";
                            else
                                return null;
                        }
                    default:
                        return null;
                }
            }
        }

        #endregion Properties

        #region Constructors

        public UserTaskTypeVM(UserTaskType source)
        {
            // The snapshot is taken before Source is assigned, so it reflects the entity as it was
            // passed in.
            _originalSource = source.GetCopy();

            Source = source;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Если значения стали равны оригинальным, то сорс становится таким же, как и оригинал
        /// </summary>
        private void CompareWithSource()
        {
            if (Source.Equals(_originalSource))
            {
                // Once every value matches the original again, the row gets back its original
                // state so it no longer counts as changed. Source stays the same entity.
                Source.RowState = _originalSource.RowState;
                OnPropertyChanged(nameof(IsChanged));
            }
        }

        /// <summary>
        /// Удаляет запись
        /// </summary>
        public void Delete()
        {
            // Delete and ApplyChanges act on the entity, so IsChanged is raised here by hand for
            // the bindings.
            Source.Delete();
            OnPropertyChanged(nameof(IsChanged));
        }

        /// <summary>
        /// Применяет внесенные или назначенные изменения
        /// </summary>
        public void ApplyChanges()
        {
            Source.ApplyChanges();
            OnPropertyChanged(nameof(IsChanged));
        }

        #region Common

        public bool Equals(UserTaskTypeVM other)
        {
            // This overloads rather than overrides Equals, so object.Equals is unaffected; the
            // catalog's equality filter calls this overload directly.
            return other != null && Source.Equals(other.Source);
        }

        public void FillValuesFromOtherUserTaskType(UserTaskTypeVM other)
        {
            if (other == null)
            {
                return;
            }

            // DaysQuantity is copied first, and its setter already adjusts IndefiniteTerm.
            // Example: if the other row has 5 days, IndefiniteTerm becomes false here, and the
            // later copy of false returns at the equality check.
            DaysQuantity = other.DaysQuantity;
            UseWorkday = other.UseWorkday;
            IndefiniteTerm = other.IndefiniteTerm;
        }
        #endregion Common
        #endregion Methods
    }
}
