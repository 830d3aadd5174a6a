namespace CompetiotionOrdersLibrary.UserControls
{
    /// <summary>
    /// Stage of a commission session used when scoring bids against evaluation criteria.
    /// </summary>
    public enum EvalutionCriteriaMode
    {
        /// <summary>
        /// Values are zero-based and explicit, so Session1 maps to 0.
        /// </summary>
        Session1 = 0,
        Session2 = 1,
        Session3 = 2,
    }
}
