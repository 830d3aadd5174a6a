using System;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// член комиссии
    /// </summary>
    public class ComissionMemberVM : BaseViewModel
    {
        #region Properties
        /// <summary>
        /// ссылка на данные
        /// </summary>
        public OrderComissionInfo Source { get; private set; }
        /// <summary>
        /// идентификатор
        /// </summary>
        public int Id => Source.ComissionMemberId;
        /// <summary>
        /// фамилия
        /// </summary>
        public string LastName => Source.LastName;
        /// <summary>
        /// имя
        /// </summary>
        public string FirstName => Source.FirstName;
        /// <summary>
        /// отчество
        /// </summary>
        public string Patronymic => Source.Patronymic;
        /// <summary>
        /// должность
        /// </summary>
        public string Post => Source.Post;
        /// <summary>
        /// телефон
        /// </summary>
        public string Telephone => Source.Telephone;
        /// <summary>
        /// почта
        /// </summary>
        public string Email => Source.Email;
        /// <summary>
        /// Read-only pass-through values. The displayed data always comes from the underlying
        /// OrderComissionInfo.
        /// </summary>
        public int PostGroupId => Source.PostGroupId;
        /// <summary>
        /// может быть председателем
        /// </summary>
        public bool CanBeChairman => Source.CanBeChairman;
        public string CertificateSerialNumber => Source.CertificateSerialNumber;

        public DateTime? ValidTo => Source.ValidTo;

        public string IssuerCN => Source.IssuerCN;



        /// <summary>
        /// состоит в рабочей группы заказа
        /// </summary>
        public bool InOrderWorkGroup
        {
            get => Source.InOrderWorkGroup;
            set
            {
                Source.InOrderWorkGroup = value; 
                OnPropertyChanged(nameof(InOrderWorkGroup));
            }
        }
        #endregion

        #region Construction
        /// <summary>
        /// конструктор
        /// </summary>
        public ComissionMemberVM(OrderComissionInfo comissionMember)
        {
            // Wraps the given record without copying it. Every change is made on the shared
            // instance.
            Source = comissionMember;
        }

        #endregion
    }
}
