// Stand-in for the ERP's entity factory, which can't be had here: it signs in to the company's
// in-memory store (CompanyStore) and knows the one entity whose records a converter writes.
using WelvoNex;

namespace Sage.STO.WebServices.BusinessLogic
{
    public class EntityFactory
    {
        /// <summary>
        /// The entity of that name, or null where the ERP has none; throws where sign-in is refused.
        /// </summary>
        public Entity Create(string userName, string password, string companyName, string entityName)
        {
            CompanyStore store = CompanyStore.SignIn(userName, companyName);
            return entityName == AccountConverter.CRMENTITYNAME ? new Entity(store) : null;
        }
    }
}
