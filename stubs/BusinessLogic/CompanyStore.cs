// Stand-in for the ERP behind the service, which can't be had here: one in-memory store per
// company, kept while the service runs. Its sign-in refuses an empty user name or company name
// and accepts any other.
using System;
using System.Collections.Generic;
using Sage.STO.WebServices.Framework;

namespace Sage.STO.WebServices.BusinessLogic
{
    /// <summary>
    /// One company's accounts and the changes made to them, in the order they were made.
    /// </summary>
    public class CompanyStore
    {
        private const string TOKEN_FORMAT = "0,0,0,0,0,0,0,{0}";

        private static readonly Dictionary<string, CompanyStore> _companies = new Dictionary<string, CompanyStore>();

        private readonly string _companyName;
        private readonly List<ERPData> _accounts = new List<ERPData>();
        private readonly List<ERPData> _changes = new List<ERPData>();
        private long _lastKey;

        private CompanyStore(string companyName)
        {
            _companyName = companyName;
        }

        public string CompanyName
        {
            get { return _companyName; }
        }

        public List<ERPData> Accounts
        {
            get { return _accounts; }
        }

        /// <summary>
        /// Signs in to the company and gives its store; an empty user name or company name is
        /// refused.
        /// </summary>
        public static CompanyStore SignIn(string userName, string companyName)
        {
            if (String.IsNullOrEmpty(userName) || String.IsNullOrEmpty(companyName))
            {
                throw new UnauthorizedAccessException("Sign-in refused: a user name and a company name are needed.");
            }

            lock (_companies)
            {
                CompanyStore store;
                if (!_companies.TryGetValue(companyName, out store))
                {
                    store = new CompanyStore(companyName);
                    _companies.Add(companyName, store);
                }
                return store;
            }
        }

        /// <summary>
        /// A new key, never given before in this company.
        /// </summary>
        public string NextKey()
        {
            _lastKey++;
            return _lastKey.ToString("D8");
        }

        /// <summary>
        /// Keeps the change under the next token.
        /// </summary>
        public void AddChange(ERPData change)
        {
            change.Token = String.Format(TOKEN_FORMAT, _changes.Count + 1);
            _changes.Add(change);
        }

        /// <summary>
        /// The changes made after the one that the token names.
        /// </summary>
        public List<ERPData> GetChangesAfter(string token)
        {
            int seen = Int32.Parse(token.Substring(token.LastIndexOf(',') + 1));
            return _changes.GetRange(Math.Min(seen, _changes.Count), Math.Max(_changes.Count - seen, 0));
        }
    }
}
