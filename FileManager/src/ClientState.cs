/// <summary>
/// aktualny stan połączenia sieciowego
/// </summary>
public enum ClientState
{
    NON, // nie ma połączenia
    LOGIN, // próba logowania
    LOGIN_ERR, // nieprawidłowe hasło
    SESSION_OK, // sesja pracy poprawnie otwarta
    SESSION_TIMEOUT, // niczego na wyzwanie nie odpowiadał
    SESSION_CLOSE // zakończenie sesji pracy, wylogowanie
}
