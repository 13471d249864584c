namespace FileManager
{
}
