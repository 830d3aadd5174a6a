using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System;
using System.Collections.Generic;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Service
{
    /// <summary>
    /// Сервис мастера создания и редактирования заявки
    /// </summary>
    public interface IMasterOrderService
    {
        /// <summary>
        /// Loading and saving run asynchronously; each event signals the end of the operation with
        /// the same name.
        /// </summary>
        event System.Action IsLoaded;
        event System.Action IsSaved;
        /// <summary>
        /// Raised after IntermediateSaveFullOrderData; the result is in IntermediateOrderData.
        /// </summary>
        event System.Action IsIntermediateSaved;
        event System.Action IsHeadTemplateLoaded;
        /// <summary>
        /// Raised when a long operation starts.
        /// </summary>
        event System.Action InProcess;
        event System.Action IsContractProjectTemplateLoaded;
        /// <summary>
        /// Raised after GetDataFromExcel; the positions read are in PositionsFromExcel.
        /// </summary>
        event System.Action PositionsFromExcelLoaded;

        /// <summary>
        /// словари
        /// </summary>
        FullOrderDictionaries FullOrderDictionaries { get; set; }

        /// <summary>
        /// данные для заявки
        /// </summary>
        FullOrderData FullOrderData { get; set; }

        /// <summary>
        /// Промежуточные данные заявки
        /// </summary>
        FullOrderData IntermediateOrderData { get; set; }

        /// <summary>
        /// Идентификатор по которому сохранена заявка, после сохранения данные будут помещены в виде этого поля
        /// </summary>
        int? SavedId { get; set; }

        /// <summary>
        /// Идентификатор плана, с которого создается заявка и в котором ранее были зафиксированы позиции
        /// </summary>
        int? PlanPosId { get; set; }

        /// <summary>
        /// Идентификатор конкурса, в котором ранее были зафиксированы позиции
        /// </summary>
        int? CompetitionId { get; set; }

        /// <summary>
        /// Filled by checks; ErrorMessagesChanged fires when the list changes.
        /// </summary>
        List<ErrorMessage> ErrorMessages { get; set; }

        /// <summary>
        /// Positions read from the last imported spreadsheet.
        /// </summary>
        List<Position> PositionsFromExcel { get; set; }

        /// <summary>
        /// Загружает данные
        /// </summary>
        void LoadData();

        /// <summary>
        /// Сохранить данные
        /// </summary>
        /// <param name="orderData">Готовые данные</param>
        void SaveFullOrderData(FullOrderData orderData);
        /// <summary>
        /// Промежуточно сохранить данные
        /// </summary>
        /// <param name="orderData">Готовые данные</param>
        void IntermediateSaveFullOrderData(FullOrderData orderData);

        /// <summary>
        /// Удалить неиспользованные промежуточные заявки
        /// </summary>
        void ClearTmpFullOderData(int tmporderId);

        /// <summary>
        /// Создаёт конкурс
        /// </summary>
        bool CreateCompetition(int orderId);

        /// <summary>
        /// Reads positions from the spreadsheet file into PositionsFromExcel and raises
        /// PositionsFromExcelLoaded when done.
        /// </summary>
        void GetDataFromExcel(FullOrderData orderData, string fileName);

        /// <summary>
        /// Событие ErrorMessagesChanged
        /// </summary>
        event System.Action ErrorMessagesChanged;

        /// <summary>
        /// Событие вызывается перед сохранением и проверкой
        /// </summary>

        event System.Action BeforeSave;
    }
}
