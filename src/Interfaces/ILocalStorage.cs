/*
 * Key-based string store contract: save, read and delete a value by its key.
 */
namespace melvoza.Interfaces
{
    public interface ILocalStorage
    {
        void Save_String(string key, string value);
        string Get_String(string key);
        void Delete_String(string key);
    }
}
