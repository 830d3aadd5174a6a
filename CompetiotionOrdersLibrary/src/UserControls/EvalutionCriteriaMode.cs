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

        // The same session parts under the names the competition plug-ins set them by.
        FirstSession = Session1,
        SecondSession = Session2,
        ThirdSession = Session3,
        OfferVoting = Session1,
        CandidateVoting = Session2,
        FirstPart = Session1,
        SecondPart = Session2,
        SelectOrdersMode = Session1,
        ConsiderationMode = Session2,
    }
}
