/*
 * Serializable payload whose only field is the Jwt string.
 */
using System;

[Serializable]
public class CTSLoginFromJWT
{
    public string Jwt;
}
