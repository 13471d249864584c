/*
 * Callback signature that passes a single boolean status value, named st.
 */
namespace FileManager.CmndFileMngr.WriteFile
{
    public delegate void ClientStatusDelegate (bool st);
}
