/*
 * Keeps one offer's positions in a local typed dataset, lets the caller edit prices and split or
 * join positions, and checks the result before it is sent back. Load fills the dataset from the
 * server and finds the offer row, which Calculate, RG3, Split and Save's merge rely on, so it must
 * succeed first. Calculate caches the offer sum and the positions sum and raises Recalculate.
 * SanityCheck runs Calculate, then builds a text report that is empty when no check fails.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

using Velvotra.DataSets;

namespace Velvotra.Common
{
    public class OfferPositionsManager
    {
        private int _offerId;
        private OfferDS _dataSet; 
        private OfferDS.OfferRow _offerRow;

        /// <summary>
        /// When false, SanityCheck skips the check for positions whose Sum exceeds LotSum.
        /// </summary>
        private bool _controlPositionsSumOverflow = true;

        /// <summary>
        /// Cached by Calculate from the offer row's price; it stays zero until Calculate runs.
        /// </summary>
        private decimal _offerSum;

        /// <summary>
        /// Sum of the non-deleted positions' Sum values, refreshed only by Calculate.
        /// </summary>
        private decimal _offerPositionsSum;

        public event EventHandler Recalculate;

        public OfferPositionsManager(int offerId)
        {
            _offerId = offerId;
            _dataSet = new OfferDS();
        }

        public bool ControlPositionsSumOverflow
        {
            get { return _controlPositionsSumOverflow; }
            set
            {
                _controlPositionsSumOverflow = value;
            }
        }
        
        public int Id 
        {
            get { return _offerId; }
        }

        public OfferDS DataSource
        {
            get { return _dataSet; }
        }

        public decimal OfferSum
        {
            get
            {
                return _offerSum;
            }
        }

        public decimal PositionsSum
        {
            get
            {
                return _offerPositionsSum;
            }
        }

        public int RG3
        {
            get
            {
                // A null column gives 0, so callers cannot tell a missing value from a real zero.
                if (_offerRow.IsNull("RG3_Rezult"))
                {
                    return 0;
                }
                else
                {
                    return (int)_offerRow["RG3_Rezult"];
                }
            }
        }

        public bool HasChanges 
        {
            get
            {
                return _dataSet.HasChanges();
            }
        }

        /// <summary>
        /// Returns false when the server gives no data and leaves the current contents as they
        /// were; throws when data arrives but holds no row for this offer.
        /// </summary>
        public bool Load() 
        {
            DataSet ds = ServerProxyCommon.Instance.GetFullOfferPosByOfferId(_offerId);

            if (ds != null)
            {
                // Clearing before the merge stops rows from an earlier load from staying mixed in
                // with the new ones.
                _dataSet.Clear();
                _dataSet.Merge(ds);

                Utils.UpdateExpressions(_dataSet);

                _offerRow = _dataSet.Offer.FindByOffer_Id(_offerId);

                if (_offerRow == null)
                {
                    throw new ApplicationException("Запрашиваемые данные не существуют");
                }

                return true; 
            }

            return false;
        }

        public void Save()
        {
            if (_dataSet.HasChanges()) 
            {
                var updateData = new UpdateData(_dataSet);

                // Only the pending changes are sent, and whatever the server returns is merged
                // back into the local dataset.
                var changes = ServerProxyCommon.Instance.UpdateOfferPositions(updateData.Changes, _offerId); 

                if (changes != null)
                {
                    updateData.Merge(changes);
                }
            }
        }

        public decimal GetDifference()
        {
            return _offerSum - _offerPositionsSum;
        }

        public void Calculate() 
        {
            Utils.UpdateExpressions(_dataSet);

            _offerSum = _offerRow.Offer_Price;
            _offerPositionsSum = 0;

            // Deleted rows are skipped because reading their columns throws, and null sums count
            // as nothing: positions with sums 60, 30 and null give 90.
            foreach (OfferDS.Offer_PosRow pos in _dataSet.Offer_Pos)
            {
                if (pos.RowState != DataRowState.Deleted)
                {
                    if (!pos.IsNull("Sum"))
                    {
                        _offerPositionsSum += pos.Sum;
                    }
                }
            }

            if (Recalculate != null)
            {
                Recalculate.Invoke(this, EventArgs.Empty); 
            }
        }

        public bool SetPrice(int offerPositionId, decimal price)
        {
            OfferDS.Offer_PosRow row = _dataSet.Offer_Pos.FindByOffer_Pos_Id(offerPositionId);

            if (row != null)
            {
                // Returns false instead of throwing when no position has this id.
                row.Price = price;
                return true;
            }

            return false;
        }

        /// <summary>
        /// With quantity 10 and splitCount 3, the row keeps 7 and a new row for the same lot
        /// position gets 3 at price zero, so CheckSkippedPositionsList reports it until a price is
        /// set.
        /// </summary>
        public void Split(int offerPositionId, decimal splitCount) 
        {
            // Находим текущую строку
            var row = _dataSet.Offer_Pos.FindByOffer_Pos_Id(offerPositionId);

            decimal count = row.Quantity;
            row.Quantity = count - splitCount;

            // Создаем новый ряд
            var newRow = _dataSet.Offer_Pos.NewOffer_PosRow();
            newRow.OfferRow = _offerRow;
            newRow.Lot_Pos_Id = row.Lot_Pos_Id;
            newRow.Node_Id = row.Node_Id;
            newRow.Node_Name = row.Node_Name;
            newRow.Price = decimal.Zero;
            newRow.Quantity = splitCount;
            newRow.LotQuantity = row.LotQuantity;

            // Добавляем в коллекцию
            _dataSet.Offer_Pos.AddOffer_PosRow(newRow);
        }

        public bool Join(int lotPositionId, int offerPositionId) 
        {
            // Сливаем строки с одинаковым идентификатором лота
            OfferDS.Offer_PosRow thatRow = _dataSet.Offer_Pos.FindByOffer_Pos_Id(offerPositionId);
            if (thatRow == null) return false;

            decimal quantity = 0;
            // Select skips rows already deleted, and the loop also counts the kept row, so parts
            // of 7 and 3 give 10 on the kept row while every other part is deleted.
            foreach (OfferDS.Offer_PosRow row in _dataSet.Offer_Pos.Select(string.Format("Lot_Pos_Id = {0}" , lotPositionId))) 
            {
                quantity += row.Quantity;
                if (row.Offer_Pos_Id != offerPositionId)
                    row.Delete();
            }
            thatRow.Quantity = quantity;

            return true;
        }

        public int GetSplittedPositionPartsCount(int lotPositionId) 
        {
            // Deleted rows are not counted, so a position that was joined back counts as one part
            // again.
            return _dataSet.Offer_Pos.Select(string.Format("Lot_Pos_Id = {0}", lotPositionId)).Length;
        }

        public bool IsSplited(int lotPositionId)
        {
            return GetSplittedPositionPartsCount(lotPositionId) > 1;
        }

        public string SanityCheck()
        {
            // Recalculating first makes the difference reflect the current edits; it also raises
            // Recalculate.
            this.Calculate();

            var message = new StringBuilder();

            // Offer price 100 against positions summing 90 gives a difference of 10, which is
            // reported.
            if (GetDifference() != decimal.Zero)
            {
                message.AppendFormat("Разница между предложенной суммой и суммой позиций: {0}\r\n\r\n", GetDifference());
            }

            // Проверки

            message.Append(CheckSkippedPositionsList());
            if (_controlPositionsSumOverflow)
                message.Append(CheckLotPositionSumOverflow()); 

            return message.ToString();
        }

        // Проверяем не заполненные цены позициям
        private string CheckSkippedPositionsList()
        {
            // The table is queried twice, first to decide whether a header is needed, then to list
            // each unpriced position by its node name.
            if (_dataSet.Offer_Pos.Select("Price = 0").Length != 0)
            {
                var message = new StringBuilder();
                message.Append("Не заполнены цены за единицу товара:\r\n");

                foreach (OfferDS.Offer_PosRow row in _dataSet.Offer_Pos.Select("Price = 0"))
                {
                    message.AppendFormat("{0}\r\n", row.Node_Name);
                }

                message.Append("\r\n");

                return message.ToString();
            }

            return string.Empty;
        }

        // Проверка суммы предложения по лоту
        private string CheckLotPositionSumOverflow() 
        {
            if (_dataSet.Offer_Pos.Select("Sum > LotSum").Length != 0)
            {
                var message = new StringBuilder();
                message.Append("Превышение суммы позиции лота:\r\n");

                foreach (OfferDS.Offer_PosRow row in _dataSet.Offer_Pos.Select("Sum > LotSum"))
                {
                    // Each line gives the node name and the amount by which the position's Sum
                    // exceeds its LotSum.
                    message.AppendFormat("{0} на {1}\r\n", row.Node_Name, row.Sum - row.LotSum);
                }

                message.Append("\r\n");

                return message.ToString();
            }

            return string.Empty; 
        }


    }
}
