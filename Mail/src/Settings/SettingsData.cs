/*
 * Holds the mail settings in the shape XmlSerializer maps to a root element named Settings:
 * Settings owns one Data object, and Data carries GettingNewMailPeriod, which SettingsWindow
 * treats as TimeSpan ticks.
 */
namespace Velvotra.Mail.Settings
{
    #region Описания классов

    [System.Xml.Serialization.XmlRoot("Settings")]
    public class Settings
    {
        #region Конструкторы.

        /// <summary>
        /// Created here so a Settings without a Data element still has one; SettingsWindow reads
        /// settings.Data without a null check.
        /// </summary>
        public Settings()
        { this.Data = new Data(); }
        /*===============================================================================================================*/

        #endregion

        #region Поля.

        public Data Data;

        #endregion

        /*---------------------------------------------------------------------------------------------------------------*/
    }//class Settings
    /*---------------------------------------------------------------------------------------------------------------*/

    public class Data
    {
        #region Конструкторы.

        public Data()
        {
            // Default in 100-ns ticks: 3,000,000,000 / 10,000,000 = 300 s, five minutes.
            GettingNewMailPeriod = 3000000000;
        }//Data()
        /*===============================================================================================================*/

        #endregion

        #region Поля.

        public long GettingNewMailPeriod;

        #endregion
    }//class Data
    /*---------------------------------------------------------------------------------------------------------------*/

    #endregion
}//namespace
