/*
 * Callback signature that carries a single integer count, passed as cnt.
 */
namespace FileManager
{
    public delegate void ClientCountDelegate(int cnt);
}
