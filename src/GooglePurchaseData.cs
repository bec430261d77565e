/// <summary>
/// Made from the membership's store receipt when the store is Google. The receipt is null when no
/// membership is owned; nothing is read from it, since the receipt check itself is IsValidReceipt.
/// </summary>
public class GooglePurchaseData
{
    public GooglePurchaseData(string receipt)
    {
    }
}
