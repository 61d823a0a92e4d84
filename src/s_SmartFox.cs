/*
 * Holds the one shared SmartFox client and wraps reading and writing the local user's variables.
 * Connection is a plain settable property, and IsInitialized only reports whether it has been set.
 * Each user-data helper works on MySelf, logging and sending nothing, or returning false or a
 * default, when there is no local user.
 */
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Logging;
using Sfs2X.Entities.Match;
using Sfs2X.Entities.Variables;


public static class s_SmartFox
{
    static SmartFox smartFox;

    public static SmartFox Connection
    {
        get { return smartFox; }
        set { smartFox = value; }
    }

    public static bool IsInitialized()
    {
        if (smartFox != null)
            return true;
        else
            return false;
    }

    public static void SetUserData(string name, object value)
    {
        if (smartFox.MySelf != null)
        {
            UserVariable variable = new SFSUserVariable(name, value);
            List<UserVariable> userVariablesList = new List<UserVariable>();


            userVariablesList.Add(variable);
            smartFox.Send(new SetUserVariablesRequest(userVariablesList));
        }
        else
        {
            UnityEngine.Debug.Log("Can't set user data, no user found.");
        }
    }

    /// <summary>
    /// The name argument is not used; the whole list is sent as given.
    /// </summary>
    public static void SetUserData(string name, List<UserVariable> data)
    {
        if (smartFox.MySelf != null)
        {
            smartFox.Send(new SetUserVariablesRequest(data));
        }
        else
        {
            UnityEngine.Debug.Log("Can't set user data, no user found.");
        }
    }

    public static bool HasUserData(string name)
    {
        User user = smartFox.MySelf;

        if (user != null)
            return user.ContainsVariable(name);
        else
        {
            UnityEngine.Debug.Log("Can't set user data, no user found.");
            return false;
        }
    }


    public static T GetUserData<T>(string name)
    {
        User user = smartFox.MySelf;

        if (user != null)
        {
            // An absent variable gives default(T), such as 0 for int or null for string, the same
            // result as having no user.
            if (!user.ContainsVariable(name))
                return default(T);

            UserVariable variable = user.GetVariable(name);
            // The cast throws InvalidCastException when the stored value is not a T, for example
            // asking for int when a double was stored.
            return (T)variable.Value;
        }
        else
        {
            UnityEngine.Debug.Log("Can't set user data, no user found.");
            return default(T);
        }
    }
}
