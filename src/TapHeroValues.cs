/*
 * Declares a PlayfabValues subclass holding only public static string fields, none with an
 * initializer, so each reads as null until other code assigns it and is shared by the whole
 * process.
 */
using UnityEngine;
using PlayFab.ClientModels;
using PlayFab.Json;

public class TapHeroValues : PlayfabValues
{
    public static string PowerUps;
    public static string GameVars;

    public static string Stages;
    public static string ActiveSkills;

    public static string PassiveSkills1;
    public static string PassiveSkills2;

    public static string Allies;
    public static string Equipment;
    public static string Gizmos;

    public static string Achievements;

    public static string ANDROID_VERSION;
    public static string IOS_VERSION;
    public static string MailPassword;

}
