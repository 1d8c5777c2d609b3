namespace GalneZo.Client.Services.Interface.ProcessService
{
    /// <summary>
    /// Platform secure-storage abstraction for small client secrets and tokens.
    /// </summary>
    public interface ISecureStorageService
    {
        Task Save(string key, string value);

        Task<string> Get(string key);

        /// <summary>
        /// Delete is synchronous, while Save and Get are awaited.
        /// </summary>
        void Delete(string key);
    }
}
