/*
 * Serializable payload holding Username, Gender as an int, and the Mail and Password strings.
 */
using System;

[Serializable]
public class CTSRegister
{
    public string Username;
    public int Gender;
    public string Mail;
    public string Password;
}
