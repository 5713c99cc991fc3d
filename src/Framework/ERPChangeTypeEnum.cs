namespace Sage.STO.WebServices.Framework
{
    /// <summary>
    /// How an ERP record changed: Created and Deleted for records, Insert and Delete for the
    /// people inside an account.
    /// </summary>
    public enum ERPChangeTypeEnum
    {
        Created,
        Deleted,
        Insert,
        Delete,
    }
}
