namespace Velvotra.Integration.Units
{
/// <summary>
/// Типы файлов документов, прикладываемых в ЕИС
/// </summary>
public enum FileType
{
    /// <summary>
    /// Прикреплено внешнее извещение о закупке, документация о закупке
    /// </summary>
    AuctionFile = 0,

    /// <summary>
    /// Прикреплено внешнее извещение об отмене закупки, документация об отмене закупки
    /// </summary>
    AuctionCancelFile = 3,

    /// <summary>
    /// Прикреплено внешнее извещение об изменении, документация об изменении
    /// </summary>
    AuctionChangeFile = 4,
    /// <summary>
    /// The values are explicit and have gaps. Casting an int such as 1 gives an unnamed value, not
    /// an error.
    /// </summary>
    AuctionProtocol1 = 18,
    AuctionProtocol2 = 19,
    AuctionProtocol1WhithScanDoc = 23,
    AuctionProtocol2WhithScanDoc = 24
}
}
