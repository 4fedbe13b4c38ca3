using System;

namespace PelleVik.Core.Enums
{
    /// <summary>
    /// Operations a POS request can carry; Unspecified is 0 and so is the default.
    /// </summary>
    public enum TransactionType
    {
        Unspecified, //other

        Sales,
        Void,
        Refund,

        PreAuth,
        PostAuth,

        IdentifyQ,  //identity query
        OrderQ,     //issued order query
        OrderHistoryQ,    //issued order history query
        RewardQ,    //shopping reward query

        Settlement, //Bank statement...
    }
}
