using System;

namespace Velvotra.Client.Operator
{
    /// <summary>
    /// Сокращённая позиция.
    /// </summary>
    public class ReducePosition
    {
        /// <summary>
        /// Коллекция идентификаторов свойств.
        /// </summary>
        public Int32[] Prop_Id;

        /// <summary>
        /// Коллекция значений свойств.
        /// </summary>
        public String[] Prop_Value;

        /// <summary>
        /// Имя кандидата.
        /// </summary>
        public String Candidate_Name;

        /// <summary>
        /// Количество.
        /// </summary>
        public Decimal Quantity;

        /// <summary>
        /// Цена.
        /// </summary>
        public Decimal Price;

        /// <summary>
        /// Тип искажения.
        /// </summary>
        public String DistortionType = "";

        /// <summary>
        /// Конструктор сокращённой позиции.
        /// </summary>
        /// <param name="PropId">Идентификаторы свойств.</param>
        public ReducePosition(int[] PropId)
        {
            // The caller's array is kept by reference, so later changes to it show in Prop_Id.
            Prop_Id = PropId;
            // Values form a parallel array where index i holds the value for Prop_Id[i]. All
            // entries start null, and a null PropId throws here.
            Prop_Value = new String[PropId.Length];
        }

        /// <summary>
        /// Метод очищает свойства.
        /// </summary>
        public void ClearProperties()
        {
            // Values are reset to null, the same state the constructor leaves them in. The loop
            // runs to the length of Prop_Id, so it only works while both arrays keep the same
            // length.
            for (int i = 0; i < Prop_Id.Length; i++)
                Prop_Value[i] = null;
        }
    }
}
