/*
 * Holds fixed storage-card paths; the directory constants end with a backslash, the update file
 * path does not.
 */
namespace FileManager
{
    static class ROOT_FLMG_RES
    {
        public const string SD_CARD_DIR = @"\Storage Card\";
        public const string PICTURES = @"\Storage Card\Pictures\";
        public const string BACKUP = @"\Storage Card\Backup\";

        public const string UPDATE_FILE = @"\Storage Card\update";
    }





}
