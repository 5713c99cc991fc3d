namespace Sage.STO.WebServices.DataObjects
{
    /// <summary>
    /// The ERP's field names of a person.
    /// </summary>
    public static class Person
    {
        public const string CHANGE_PRIMARYPERSON = "PrimaryPerson";
    }
}
