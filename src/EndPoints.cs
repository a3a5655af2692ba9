/*
 * Supplies the server base address and the relative login route.
 */
using UnityEngine;

public static class EndPoints
{
    public static string Url()
    {
        return "https://172.16.0.60:8000/";
    }

    public static string RequestLogin()
    {
        return "auth/login/";
    }
}
