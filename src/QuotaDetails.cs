using System;

namespace IxriTix
{
    /// <summary>
    /// The account's quota as last read from the server.
    /// </summary>
    public interface QuotaDetails
    {
        void RefreshQuotaFromServer();

        Int64 NumberOfFiles { get; }
        Int64 Total { get; }
        Int64 Used { get; }
        Int64 Free { get; }
    }
}
