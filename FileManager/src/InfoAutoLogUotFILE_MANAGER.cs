/*
 * Callback signature that carries one integer count, the same shape as ClientCountDelegate.
 */
namespace FileManager
{
    public delegate void InfoAutoLogUotFILE_MANAGER_delegate(int cnt);
}
