namespace CalvaTra.Server.Core.Authorization
{
    /// <summary>
    /// Claim types given to users in the application database.
    /// </summary>
    public static class CompanyClaim
    {
        public const string Associate = "Associate";
        public const string CompanyAdmin = "CompanyAdmin";
        public const string SystemAdmin = "SystemAdmin";
    }

    /// <summary>
    /// The policies that make a user a member of a company.
    /// </summary>
    public static class AssociateCompanyPolicyName
    {
        public const string CompanyAdmin = "CompanyAdmin";
        public const string CompanyAssociate = "CompanyAssociate";
    }
}
