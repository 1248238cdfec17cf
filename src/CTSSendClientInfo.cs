/*
 * Serializable payload holding the client version float, MacAddressList, language and operating
 * system.
 */
using System;

[Serializable]
public class CTSSendClientInfo
{
    public float ClientVersion;
    public string MacAddressList;
    public string ClientLanguage;
    public string OperatingSystem;
}
