using System;

namespace FileManager
{
    /// <summary>
    /// lista poleceń w komunikacji
    /// </summary>
    [Serializable()]
    public enum CMD_FILE_MNGR
    {
        NOP, // nieaktywne
        LOGIN, // zadanie-polecenie logowania
        LOGIN_ERR, // odpowiedz z serwera NOK -> hasło nie prawidłowe
        SESSION_OK, // odpowiedz z serwera ->sesja otwarta
        LOGOUT, // polecenie wylogowania
        GET_DIR_LIST, // pobranie listy katalogów

        GET_SYS_FILES_INFOS, // pobranie informacji o plikach systemowych
        CHECK_INFO_SYSTEM_FILE, // sprawdzenie czy plik w katalogu jest plikiem systemowym

        SEND_DIR_FILES_COUNT, // wysłanie liczby plików w katalogu
        SEND_DIR_NAME, // wysłanie nazwy katalogu
        SEND_FILE_NAME, // wysłanie nazwy katalogu

        GET_FILE, // pobranie pliku
        WRITE_FILE, // wysłanie pliku
        WRITE_FILE_BLOK, // wysłanie bloku pliku


        DEL_FILE, // usunięcie pliku
        DEL_DIRECTORY, // usunięcie katalogu
        MK_DIRECTORY, // tworzenie katalogu

        CMD_ERROR, // wskazanie na błąd
        CMD_OK, // wskazanie na  zgodność
        CMD_NO_RIGHTS, // wskazanie na brak uprawnień
        CMD_END_PROCESS, // wskazanie na zakończenie operacji
        RESTART_MAN
    }


    public delegate void RemoteRESTARTdelegate ();    
}
