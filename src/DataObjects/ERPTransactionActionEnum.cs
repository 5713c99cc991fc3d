namespace Sage.STO.WebServices.DataObjects
{
    /// <summary>
    /// What a change request asks the ERP to do with a record; parsed from the CRM's state
    /// attribute.
    /// </summary>
    public enum ERPTransactionActionEnum
    {
        None,
        Created,
        Updated,
        Deleted,
    }
}
