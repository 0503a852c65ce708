/*
 * Sends game requests to a single HTTP webservice and turns its JSON replies into game data and
 * callback calls. Each public override packs its arguments and stored credentials into a
 * Hashtable, then starts RequestToWebservice as a coroutine, naming a WebserviceFunctions value.
 * That coroutine posts a form, waits for the reply, and passes the text to either
 * DispatchWebserviceError or DispatchWebserviceAnswer. Both dispatchers switch on the same enum
 * value to reach one private parser or one error callback. Credentials come from PlayerPrefs keys
 * such as email and password. GetDatasParser rebuilds GameData.GetInstance().datas, which
 * SendAchat, UpdateAchatState, SendUsedInstantRespawn and SendEndGameDeathmatch read later, so
 * those need a completed GetDatas first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using MP.Utility;
using SBS;
using MiniJSON;

/// <summary>
/// Each request runs as its own coroutine through StartCoroutine, so several can be in flight at
/// once. Replies carry no request id, so two calls of the same function reach the same callback in
/// whatever order the server answers them.
/// </summary>
public class OnlineDataCom : DataCom
{

    /* Appels distants vers le webService */

    public enum WebserviceFunctions : int { GetConnectionInfos, CreateAccount, DoesFacebookKeyExist, LinkToFacebook, AddDeviceToAccount, GetDatas, GetDisconnectedDatas, StartGame, CouldJoinGame, LeaveQueueWhenGameFound, JoinGame, EndGame, SetSoloProgression, BuyTankUpgrade, BuyBalls, BuyQuickReloadBalls, BuyEquipment, BuyColor, BuyEquipmentUpgrade, BuyMecanoUpgrade, BuyPackage, BuyQuickDelivery, BuyFillInAir, EquipItem, EquipBalls, SavePurchase, ValidPurchase, DoAchievment, SaveElo, GetAwaitingTime, SendAchat, UpdateAchatState, GetSku, GetPendingPurchase, UpdateLocalisationPlayer, SendEndLocalisationPlayer, GetActu, SaveIosRegistrationId, SendUsedInstantRespawn, SendEndGameDeathmatch, AddFriend, DeleteFriend, ChangeLevelReward, SaveViewedPromo };
    /// <summary>
    /// Coroutine shared by every request. The form carries function first, then each postParams
    /// entry, then clientversion, and is posted with a Basic Authorization header. Execution pauses
    /// at the yield and resumes when the download finishes; exactly one of the two dispatchers is
    /// then called, once.
    /// </summary>
    private IEnumerator RequestToWebservice(WebserviceFunctions _function, Hashtable postParams)
    {
        //Construction du formulaire à envoyer, avec la fonction
        WWWForm getForm = new WWWForm();
        // The enum member's name, not its integer value, selects the server function: BuyBalls is
        // sent as the text BuyBalls. Renaming a member therefore changes the request.
        getForm.AddField("function", _function.ToString());

        // Every value is sent through ToString: a bool becomes True or False, an int its digits,
        // and a float is formatted with the current culture. A null value throws here and the
        // request is never sent. Hashtable enumeration order is not fixed, so the field order can
        // vary between calls.
        foreach (string param in postParams.Keys)
        {
            getForm.AddField(param, postParams[param].ToString());
        }
        // Added after the caller's fields. WWWForm.AddField appends, so a caller key with the same
        // name would produce a second field rather than replace this one.
        getForm.AddField("clientversion", CurrentBundleVersion.version);
        Hashtable getHeaders = getForm.headers;
        // The credential pair is turned into ASCII bytes and then into Base64, which is the form
        // HTTP Basic authentication expects after the word Basic.
        getHeaders["Authorization"] = "Basic " + System.Convert.ToBase64String(System.Text.ASCIIEncoding.ASCII.GetBytes("WEBSERVICE_USER:WEBSERVICE_PASSWORD"));

        //Envoi HTTP en POST
        WWW getWWW = new WWW(GlobalStaticParameters.WebserviceURL, getForm.data, getHeaders);

        //Attente de la réponse du serveur
        yield return getWWW;
        if (getWWW.error != null)
        {
            DB_Debug.AddLogError(_function + " connection error : " + getWWW.error);
            DispatchWebserviceError(_function, getWWW.error);
        }
        else if (getWWW.text.Contains("error") && IsErrorAnswer(getWWW.text))
        {
            // Reached only when the body contains the substring error and IsErrorAnswer agrees.
            // The cheap Contains test lets most successful answers skip a second JSON parse.
            DB_Debug.AddLogError(_function + " error : " + getWWW.text);
            DispatchWebserviceError(_function, getWWW.text);
        }
        else
        {
            // Everything else counts as success, including an empty body, which the parser for the
            // function then has to handle.
            DispatchWebserviceAnswer(_function, getWWW.text);
        }
    }

    /// <summary>
    /// Routes a successful body to the parser for its function. UpdateLocalisationPlayer,
    /// SendEndLocalisationPlayer and SaveViewedPromo have no case, so their answers fall to default
    /// and are dropped without any log.
    /// </summary>
    private void DispatchWebserviceAnswer(WebserviceFunctions _function, string _answer)
    {
        switch (_function)
        {
            case WebserviceFunctions.GetConnectionInfos: GetConnectionInfosParser(_answer); break;
            case WebserviceFunctions.CreateAccount: CreateAccountParser(_answer); break;
            case WebserviceFunctions.DoesFacebookKeyExist: DoesFacebookKeyExistParser(_answer); break;
            case WebserviceFunctions.LinkToFacebook: LinkToFacebookParser(_answer); break;
            case WebserviceFunctions.AddDeviceToAccount: AddDeviceToAccountParser(_answer); break;
            case WebserviceFunctions.GetDatas: GetDatasParser(_answer); break;
            case WebserviceFunctions.GetDisconnectedDatas: GetDisconnectedDatasParser(_answer); break;
            case WebserviceFunctions.StartGame: StartGameParser(_answer); break;
            case WebserviceFunctions.CouldJoinGame: CouldJoinGameParser(_answer); break;
            case WebserviceFunctions.LeaveQueueWhenGameFound: LeaveQueueWhenGameFoundParser(_answer); break;
            case WebserviceFunctions.JoinGame: JoinGameParser(_answer); break;
            case WebserviceFunctions.EndGame: EndGameParser(_answer); break;
            case WebserviceFunctions.BuyTankUpgrade: BuyTankUpgradeParser(_answer); break;
            case WebserviceFunctions.BuyBalls: BuyBallsParser(_answer); break;
            case WebserviceFunctions.BuyQuickReloadBalls: BuyQuickReloadBallsParser(_answer); break;
            case WebserviceFunctions.BuyFillInAir: BuyFillInAirParser(_answer); break;
            case WebserviceFunctions.BuyEquipment: BuyEquipmentParser(_answer); break;
            case WebserviceFunctions.BuyPackage: BuyPackageParser(_answer); break;
            case WebserviceFunctions.BuyColor: BuyColorParser(_answer); break;
            case WebserviceFunctions.BuyEquipmentUpgrade: BuyEquipmentUpgradeParser(_answer); break;
            case WebserviceFunctions.BuyMecanoUpgrade: BuyMecanoUpgradeParser(_answer); break;
            case WebserviceFunctions.EquipItem: EquipItemParser(_answer); break;
            case WebserviceFunctions.EquipBalls: EquipBallsParser(_answer); break;
            case WebserviceFunctions.SavePurchase: SavePurchaseParser(_answer); break;
            case WebserviceFunctions.ValidPurchase: ValidPurchaseParser(_answer); break;
            case WebserviceFunctions.DoAchievment: DoAchievmentParser(_answer); break;
            case WebserviceFunctions.SaveElo: SaveEloParser(_answer); break;
            case WebserviceFunctions.GetAwaitingTime: GetAwaitingTimeParser(_answer); break;
            case WebserviceFunctions.SendAchat: SendAchatParser(_answer); break;
            case WebserviceFunctions.UpdateAchatState: UpdateAchatStateParser(_answer); break;
            case WebserviceFunctions.GetSku: GetSkuParser(_answer); break;
            case WebserviceFunctions.BuyQuickDelivery: BuyQuickDeliveryParser(_answer); break;
            case WebserviceFunctions.GetActu: GetActuParser(_answer); break;
            case WebserviceFunctions.GetPendingPurchase: GetPendingPurchaseParser(_answer); break;
            case WebserviceFunctions.SetSoloProgression: SetSoloProgressionParser(_answer); break;
            // The enum member SaveIosRegistrationId is served by the parser named
            // SendIosRegistrationIdParser.
            case WebserviceFunctions.SaveIosRegistrationId: SendIosRegistrationIdParser(_answer); break;
            case WebserviceFunctions.SendUsedInstantRespawn: SendUsedInstantRespawnParser(_answer); break;
            case WebserviceFunctions.SendEndGameDeathmatch: SendEndGameDeathmatchParser(_answer); break;
            case WebserviceFunctions.AddFriend: AddFriendParser(_answer); break;
            case WebserviceFunctions.DeleteFriend: DeleteFriendParser(_answer); break;
            case WebserviceFunctions.ChangeLevelReward: ChangeLevelRewardParser(_answer); break;
            default: break;
        }
    }
    // An answer holding the word is an error unless it is JSON other than an object with an "error"
    // key, so news or names that use the word leave a success a success.
    private static bool IsErrorAnswer(string _answer)
    {
        // Examples: {"error":"x"} parses to a dictionary holding the key, so the result is true.
        // [{"name":"error pack"}] parses to a list, so the result is false. Plain text that
        // contains the word does not parse, Deserialize yields null, and the result is true.
        object deserialized = Json.Deserialize(_answer);
        return deserialized == null || (deserialized is IDictionary && ((IDictionary)deserialized).Contains("error"));
    }
    /// <summary>
    /// Extracts a readable message and passes it to the error callback of the failed function, or
    /// logs when that callback is unset. For {"error":"no gold"} the callback gets no gold; for
    /// anything else it gets the text as received.
    /// </summary>
    private void DispatchWebserviceError(WebserviceFunctions _function, string _error)
    {
        // Taken before the replacement below. When no error key is found, the callback therefore
        // sees the original text, including any webservice address; the replacement only changes
        // what Json parses.
        String newError = _error;
        IDictionary result = null;
        _error = _error.Replace("https://api.gameserver.example:3000/webservice", "server");
        var deserialized = Json.Deserialize(_error);
        if (deserialized != null)
        {
            // A JSON list or a number leaves result null, so the raw text is kept as the message.
            result = deserialized as IDictionary;
        }
        if (result != null && result.Contains("error"))
        {
            newError = result["error"].ToString();
        }
        // Mirrors the cases of DispatchWebserviceAnswer. Functions without a case, such as
        // SaveViewedPromo or the two localisation requests, only log Default error and reach no
        // callback.
        switch (_function)
        {
            case WebserviceFunctions.GetConnectionInfos: if (GetConnectionInfosCallbackError != null)GetConnectionInfosCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour GetConnectionInfos"); break;
            case WebserviceFunctions.CreateAccount: if (CreateAccountCallbackError != null)CreateAccountCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour CreateAccount"); break;
            case WebserviceFunctions.DoesFacebookKeyExist: if (DoesFacebookKeyExistCallbackError != null)DoesFacebookKeyExistCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour DoesFacebookKeyExist"); break;
            case WebserviceFunctions.LinkToFacebook: if (LinkToFacebookCallbackError != null)LinkToFacebookCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour LinkToFacebook"); break;
            case WebserviceFunctions.AddDeviceToAccount: if (AddDeviceToAccountCallbackError != null)AddDeviceToAccountCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour AddDeviceToAccount"); break;
            case WebserviceFunctions.GetDatas: if (GetDatasCallbackError != null)GetDatasCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour GetBallsData"); break;
            case WebserviceFunctions.GetDisconnectedDatas: if (GetDisconnectedDatasCallbackError != null)GetDisconnectedDatasCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour GetBallsData"); break;
            case WebserviceFunctions.StartGame: if (StartGameCallbackError != null)StartGameCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour StartGame"); break;
            case WebserviceFunctions.CouldJoinGame: if (CouldJoinGameCallbackError != null)CouldJoinGameCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour JoinGame"); break;
            case WebserviceFunctions.LeaveQueueWhenGameFound: if (LeaveQueueWhenGameFoundCallbackError != null)LeaveQueueWhenGameFoundCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour LeaveQueueWhenGameFound"); break;
            case WebserviceFunctions.JoinGame: if (JoinGameCallbackError != null)JoinGameCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour JoinGame"); break;
            case WebserviceFunctions.EndGame: if (EndGameCallbackError != null)EndGameCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour EndGame"); break;
            case WebserviceFunctions.BuyTankUpgrade: if (BuyTankUpgradeCallbackError != null)BuyTankUpgradeCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour BuyTankUpgrade"); break;
            case WebserviceFunctions.BuyFillInAir: if (BuyFillInAirCallbackError != null)BuyFillInAirCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour BuyFillInAir"); break;
            case WebserviceFunctions.BuyQuickReloadBalls: if (BuyQuickReloadBallsCallbackError != null)BuyQuickReloadBallsCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour BuyQuickReloadBalls"); break;
            case WebserviceFunctions.BuyBalls: if (BuyBallsCallbackError != null)BuyBallsCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour BuyBalls"); break;
            case WebserviceFunctions.BuyEquipment: if (BuyEquipmentCallbackError != null)BuyEquipmentCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour BuyEquipment"); break;
            case WebserviceFunctions.BuyPackage: if (BuyPackageCallbackError != null)BuyPackageCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour BuyPackage"); break;
            case WebserviceFunctions.BuyColor: if (BuyColorCallbackError != null)BuyColorCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour BuyColor"); break;
            case WebserviceFunctions.BuyEquipmentUpgrade: if (BuyEquipmentUpgradeCallbackError != null)BuyEquipmentUpgradeCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour BuyEquipmentUpgrade"); break;
            case WebserviceFunctions.BuyMecanoUpgrade: if (BuyMecanoUpgradeCallbackError != null)BuyMecanoUpgradeCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour BuyMecanoUpgrade"); break;
            case WebserviceFunctions.EquipItem: if (EquipItemCallbackError != null)EquipItemCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour EquipItem"); break;
            case WebserviceFunctions.EquipBalls: if (EquipBallCallbackError != null)EquipBallCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour EquipBall"); break;
            case WebserviceFunctions.SavePurchase: if (SavePurchaseCallbackError != null)SavePurchaseCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour SavePurchase"); break;
            case WebserviceFunctions.ValidPurchase: if (ValidPurchaseCallbackError != null)ValidPurchaseCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour ValidPurchase"); break;
            case WebserviceFunctions.DoAchievment: if (DoAchievmentCallbackError != null)DoAchievmentCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour DoAchievment"); break;
            case WebserviceFunctions.SaveElo: if (SaveEloCallBackError != null)SaveEloCallBackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour SaveElo"); break;
            case WebserviceFunctions.GetAwaitingTime: if (GetAwaitingTimeCallbackError != null)GetAwaitingTimeCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour GetAwaitingTime"); break;
            case WebserviceFunctions.SendAchat: if (SendAchatCallbackError != null)SendAchatCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour SendAchat"); break;
            case WebserviceFunctions.UpdateAchatState: if (UpdateAchatStateCallbackError != null)UpdateAchatStateCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour SendAchatComplete"); break;
            case WebserviceFunctions.GetSku: if (GetSkuCallbackError != null)GetSkuCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour GetSku"); break;
            case WebserviceFunctions.BuyQuickDelivery: if (BuyQuickDeliveryCallbackError != null)BuyQuickDeliveryCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour BuyQuickDelivery"); break;
            case WebserviceFunctions.GetActu: if (GetActuCallbackError != null)GetActuCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour GetActu"); break;
            case WebserviceFunctions.GetPendingPurchase: if (GetPendingPurchaseCallbackError != null)GetPendingPurchaseCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour GetPendingPurchase"); break;
            case WebserviceFunctions.SetSoloProgression: if (SetSoloProgressionCallbackError != null)SetSoloProgressionCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour SetSoloProgression"); break;
            case WebserviceFunctions.SaveIosRegistrationId: if (SendIosRegistrationIdCallbackError != null)SendIosRegistrationIdCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour SendIosRegistrationId"); break;
            case WebserviceFunctions.SendUsedInstantRespawn: if (SendUsedInstantRespawnCallbackError != null)SendUsedInstantRespawnCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour SendUsedInstantRespawn"); break;
            case WebserviceFunctions.SendEndGameDeathmatch: if (SendEndGameDeathmatchCallbackError != null)SendEndGameDeathmatchCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour SendEndGameDeathmatch"); break;
            case WebserviceFunctions.AddFriend: if (AddFriendCallbackError != null)AddFriendCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour AddFriend"); break;
            case WebserviceFunctions.DeleteFriend: if (DeleteFriendCallbackError != null)DeleteFriendCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour DeleteFriend"); break;
            case WebserviceFunctions.ChangeLevelReward: if (ChangeLevelRewardCallbackError != null)ChangeLevelRewardCallbackError(newError); else DB_Debug.AddLogError("Pas de callback d'erreur pour ChangeLevelReward"); break;
            default: DB_Debug.AddLogError("Default error"); break;
        }
    }

    /* Utilitaires */

    MD5 md5 = new MD5CryptoServiceProvider();

    #region RegistrationId IOS
    /// <summary>
    /// Sends the push registration id together with the stored email. PlayerPrefs returns an empty
    /// string when email was never saved, so the request is still sent in that case.
    /// </summary>
    public override void SendIosRegistrationId(string registrationId)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("registrationId", registrationId);
        postParams.Add("mail", PlayerPrefs.GetString("email"));

        StartCoroutine(RequestToWebservice(WebserviceFunctions.SaveIosRegistrationId, postParams));
    }
    /// <summary>
    /// The raw reply text, not a decoded object, is passed to the callback.
    /// </summary>
    private void SendIosRegistrationIdParser(string _answer)
    {
        if (SendIosRegistrationIdCallback != null)
            SendIosRegistrationIdCallback(_answer);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction SendIosRegistrationIdParser");
    }
    #endregion
    #region Localisation
    /// <summary>
    /// Latitude and longitude are floats, so RequestToWebservice formats them with the current
    /// culture's decimal separator. The reply has no parser case and is discarded, and a failure
    /// only logs Default error.
    /// </summary>
    public override void UpdateLocalisationPlayer(float _latitude, float _longitude)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("latitude", _latitude);
        postParams.Add("longitude", _longitude);

        StartCoroutine(RequestToWebservice(WebserviceFunctions.UpdateLocalisationPlayer, postParams));
    }
    /// <summary>
    /// Sends only the stored email under SendEndLocalisationPlayer. As with
    /// UpdateLocalisationPlayer, the reply is ignored and a failure logs Default error.
    /// </summary>
    public override void SendEndLocalisationPlayer()
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));

        StartCoroutine(RequestToWebservice(WebserviceFunctions.SendEndLocalisationPlayer, postParams));
    }
    #endregion
    #region Connexion
    /// <summary>
    /// Picks one of three credential sets. A stored email and password with no Facebook key send
    /// those two values. A stored email with a Facebook key sends the email, the stored password
    /// even if empty, and the key. Any other state, for example a stored email with an empty
    /// password and no key, falls back to GameData's mailUtilisateur and the MD5 of
    /// passwordUtilisateur.
    /// </summary>
    public override void GetConnectionInfos()
    {
        DB_Debug.AddLog("Get connection infos");

        Hashtable postParams = new Hashtable();
        if (PlayerPrefs.GetString("email") != string.Empty && PlayerPrefs.GetString("password") != string.Empty && PlayerPrefs.GetString("facebookKey") == string.Empty)
        {
            postParams.Add("mail", PlayerPrefs.GetString("email"));
            postParams.Add("password", PlayerPrefs.GetString("password"));
        }
        else
        {
            if (PlayerPrefs.GetString("email") != string.Empty && PlayerPrefs.GetString("facebookKey") != string.Empty)
            {
                postParams.Add("mail", PlayerPrefs.GetString("email"));
                postParams.Add("password", PlayerPrefs.GetString("password"));
                postParams.Add("facebookKey", PlayerPrefs.GetString("facebookKey"));

            }
            else
            {
                postParams.Add("mail", GameData.GetInstance().mailUtilisateur);
                // Encoding.GetBytes throws on a null string, so passwordUtilisateur must be set
                // before this branch runs. The digest is turned into text by
                // UnityTools.ByteToString before it is sent.
                postParams.Add("password", UnityTools.ByteToString(md5.ComputeHash(Encoding.ASCII.GetBytes(GameData.GetInstance().passwordUtilisateur))));
            }
        }
        // Both fields are sent on every branch; gameVersion carries the same bundle version that
        // RequestToWebservice also adds as clientversion.
        postParams.Add("deviceKey", GameData.deviceIdentifier);
        postParams.Add("gameVersion", CurrentBundleVersion.version);

        StartCoroutine(RequestToWebservice(WebserviceFunctions.GetConnectionInfos, postParams));
    }
    /// <summary>
    /// Expects a JSON object holding a string r and passes that code to the callback. A reply that
    /// is not an object makes obj null, so the indexer throws; a non-string r fails the cast.
    /// </summary>
    private void GetConnectionInfosParser(string _answer)
    {
        var obj = Json.Deserialize(_answer) as Dictionary<string, System.Object>;
        string code = (string)obj["r"];
        if (GetConnectionInfosCallback != null)
            GetConnectionInfosCallback(code);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction GetConnectionInfos");
    }
    /// <summary>
    /// Asks for the products using the stored pseudo and email. The parser gives the callback the
    /// whole decoded object, which is null when the reply is not a JSON object.
    /// </summary>
    public override void GetSku()
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("pseudo", PlayerPrefs.GetString("pseudo"));
        postParams.Add("mail", PlayerPrefs.GetString("email"));

        StartCoroutine(RequestToWebservice(WebserviceFunctions.GetSku, postParams));
    }
    private void GetSkuParser(string _answer)
    {
        var obj = Json.Deserialize(_answer) as Dictionary<string, System.Object>;

        if (GetSkuCallback != null)
            GetSkuCallback(obj);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction GetSkuParser");
    }

    /// <summary>
    /// Reads the pseudo from the loaded player in GameData, so GetDatas must have filled
    /// datas.player first or this throws. The product name is also appended to the event name
    /// passed to GA.API.Design.NewEvent.
    /// </summary>
    public override void SendAchat(string _product, string _type)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("pseudo", GameData.GetInstance().datas.player.pseudo);
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("productName", _product);
        postParams.Add("productType", _type);
        GA.API.Design.NewEvent("InGame:Game:SendAchat:" + _product);
        StartCoroutine(RequestToWebservice(WebserviceFunctions.SendAchat, postParams));
    }
    private void SendAchatParser(string _answer)
    {
        var obj = Json.Deserialize(_answer) as Dictionary<string, System.Object>;

        if (SendAchatCallback != null)
            SendAchatCallback(obj);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction SendAchatParser");
    }

    /// <summary>
    /// Sends the order id, product, payload and state with the player's identity. The event name
    /// joins product and state with colons, for example InGame:Game:UpdateAchatState:p1:s1 for
    /// product p1 and state s1.
    /// </summary>
    public override void UpdateAchatState(string _product, string _payload, string _state, string _orderId)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("pseudo", GameData.GetInstance().datas.player.pseudo);
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("orderId", _orderId);
        postParams.Add("productName", _product);
        postParams.Add("payload", _payload);
        postParams.Add("state", _state);
        DB_Debug.AddLog("RequestToWebservice");
        GA.API.Design.NewEvent("InGame:Game:UpdateAchatState:" + _product + ":" + _state);
        StartCoroutine(RequestToWebservice(WebserviceFunctions.UpdateAchatState, postParams));
    }
    private void UpdateAchatStateParser(string _answer)
    {
        var obj = Json.Deserialize(_answer) as Dictionary<string, System.Object>;

        if (UpdateAchatStateCallback != null)
            UpdateAchatStateCallback(obj);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction SendAchatCompleteParser");
    }
    /// <summary>
    /// Sends only the stored email. The parser hands the decoded object to the callback, or null
    /// when the reply is not a JSON object.
    /// </summary>
    public override void GetPendingPurchase()
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));

        StartCoroutine(RequestToWebservice(WebserviceFunctions.GetPendingPurchase, postParams));
    }

    /// <summary>
    /// Writes the raw reply to Unity's console before decoding it.
    /// </summary>
    private void GetPendingPurchaseParser(string _answer)
    {
        Debug.Log(_answer);
        var obj = Json.Deserialize(_answer) as Dictionary<string, System.Object>;
        if (GetPendingPurchaseCallback != null)
            GetPendingPurchaseCallback(obj);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction GetPendingPurchaseParser");
    }
    /// <summary>
    /// Expects xfpd as a JSON string of digits: "250" gives 250. A JSON number fails the string
    /// cast, and a missing key throws before the callback runs.
    /// </summary>
    private void SendUsedInstantRespawnParser(string _answer)
    {
        var obj = Json.Deserialize(_answer) as Dictionary<string, System.Object>;
        int xfpd = int.Parse((string)obj["xfpd"]);
        if (SendUsedInstantRespawnCallback != null)
            SendUsedInstantRespawnCallback(xfpd);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction SendUsedInstantRespawnCallback");
    }
    /// <summary>
    /// Both xfpd and xp must be digit strings; {"xfpd":"10","xp":"40"} calls the callback with 10
    /// and 40.
    /// </summary>
    private void SendEndGameDeathmatchParser(string _answer)
    {
        var obj = Json.Deserialize(_answer) as Dictionary<string, System.Object>;
        int xfpd = int.Parse((string)obj["xfpd"]);
        int xp = int.Parse((string)obj["xp"]);
        if (SendEndGameDeathmatchCallback != null)
            SendEndGameDeathmatchCallback(xfpd, xp);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction SendEndGameDeathmatchCallback");
    }
    /// <summary>
    /// Sends only the Facebook key, with no email or password.
    /// </summary>
    public override void DoesFacebookKeyExist(string _facebookKey)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("facebookKey", _facebookKey);

        StartCoroutine(RequestToWebservice(WebserviceFunctions.DoesFacebookKeyExist, postParams));
    }
    /// <summary>
    /// The reply must be a JSON array whose first element is an object with r as a boolean string.
    /// bool.Parse ignores case, so [{"r":"true"}] gives true. An empty array throws at arr[0].
    /// </summary>
    private void DoesFacebookKeyExistParser(string _answer)
    {
        var arr = Json.Deserialize(_answer) as List<System.Object>;
        var obj = arr[0] as Dictionary<string, System.Object>;
        bool exist = bool.Parse((string)obj["r"]);
        if (DoesFacebookKeyExistCallback != null)
            DoesFacebookKeyExistCallback(exist);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction DoesFacebookKeyExist");
    }
    /// <summary>
    /// Requires Login, Email, Paintballer and Mdp in _infos; a missing key yields null and ToString
    /// throws. The password is sent only as its MD5 digest. That digest and the email are also
    /// stored in GameData, which the last branch of GetConnectionInfos reads.
    /// </summary>
    public override void CreateAccount(Hashtable _infos)
    {
        GA.API.Design.NewEvent("Menu:SignIn:CreateAccount");
        Hashtable postParams = new Hashtable();
        postParams.Add("pseudo", _infos["Login"].ToString());
        postParams.Add("mail", _infos["Email"].ToString());
        postParams.Add("paintballer", _infos["Paintballer"].ToString());
        // The MD5 input is the ASCII bytes of Mdp. ASCIIEncoding replaces any non-ASCII character
        // with ?, so such passwords are hashed after that replacement.
        postParams.Add("password", UnityTools.ByteToString(md5.ComputeHash(Encoding.ASCII.GetBytes(_infos["Mdp"].ToString()))));
        // OS is the literal android on every platform.
        postParams.Add("OS", "android");
        // Recomputes the same digest that was sent in the password field above.
        GameData.GetInstance().passwordUtilisateur = UnityTools.ByteToString(md5.ComputeHash(Encoding.ASCII.GetBytes(_infos["Mdp"].ToString())));
        GameData.GetInstance().mailUtilisateur = _infos["Email"].ToString();
        postParams.Add("deviceKey", GameData.deviceIdentifier);
        postParams.Add("platform", SystemInfo.deviceModel);
        postParams.Add("gameanalytics", GA.API.GenericInfo.UserID);

        StartCoroutine(RequestToWebservice(WebserviceFunctions.CreateAccount, postParams));
    }
    /// <summary>
    /// Creates an account from a Facebook user dictionary that must hold name and id. Without an
    /// email entry, a fixed literal address is used. The password is empty both in the request and
    /// in GameData, and the id is sent as facebookKey and kept as GameData.facebookId. The reply
    /// goes through the same CreateAccount parser and callbacks as the email path.
    /// </summary>
    public override void CreateAccountFacebook(Dictionary<string, System.Object> _infosUser)
    {
        DB_Debug.AddLog("CreateAccountFacebook");
        GA.API.Design.NewEvent("Menu:SignIn:CreateAccountFacebook");
        string email;
        if (_infosUser.ContainsKey("email"))
            email = _infosUser["email"].ToString();
        else
            email = "no@facebook.mail";
        Hashtable postParams = new Hashtable();
        // name is added as an object; RequestToWebservice converts it with ToString when it builds
        // the form.
        postParams.Add("pseudo", _infosUser["name"]);
        postParams.Add("mail", email);
        postParams.Add("password", "");
        postParams.Add("OS", "android");
        GameData.GetInstance().passwordUtilisateur = "";
        GameData.GetInstance().mailUtilisateur = email;
        // A missing id throws KeyNotFoundException here. By then GameData's password and mail have
        // already been overwritten, so the request is never sent but those values stay changed.
        GameData.GetInstance().facebookId = _infosUser["id"].ToString();
        postParams.Add("deviceKey", GameData.deviceIdentifier);
        postParams.Add("platform", SystemInfo.deviceModel);
        postParams.Add("facebookKey", _infosUser["id"].ToString());
        postParams.Add("gameanalytics", GA.API.GenericInfo.UserID);

        StartCoroutine(RequestToWebservice(WebserviceFunctions.CreateAccount, postParams));
    }
    /// <summary>
    /// The reply body is not read; the callback only learns that the request succeeded.
    /// </summary>
    private void CreateAccountParser(string _answer)
    {
        if (CreateAccountCallback != null)
            CreateAccountCallback();
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction CreateAccountParser");
    }
    /// <summary>
    /// Sends the device key with the Facebook key. The callback takes no arguments, so the reply
    /// content is not used.
    /// </summary>
    public override void LinkToFacebook(string _facebookKey)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("deviceKey", GameData.deviceIdentifier);
        postParams.Add("facebookKey", _facebookKey);

        StartCoroutine(RequestToWebservice(WebserviceFunctions.LinkToFacebook, postParams));
    }
    private void LinkToFacebookParser(string _answer)
    {
        if (LinkToFacebookCallback != null)
            LinkToFacebookCallback();
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction LinkToFacebook");
    }
    /// <summary>
    /// Sends the Facebook key, the device key and the device model. The reply content is not passed
    /// on.
    /// </summary>
    public override void AddDeviceToAccount(string _facebookKey)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("facebookKey", _facebookKey);
        postParams.Add("deviceKey", GameData.deviceIdentifier);
        postParams.Add("platform", SystemInfo.deviceModel);

        StartCoroutine(RequestToWebservice(WebserviceFunctions.AddDeviceToAccount, postParams));
    }
    private void AddDeviceToAccountParser(string _answer)
    {
        if (AddDeviceToAccountCallback != null)
            AddDeviceToAccountCallback();
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction AddDeviceToAccount");
    }
    /// <summary>
    /// Sends the full stored identity, the device key and model, and the Facebook key together with
    /// the rating as a decimal string.
    /// </summary>
    public override void SaveElo(int _elo)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("pseudo", PlayerPrefs.GetString("pseudo"));
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("deviceKey", GameData.deviceIdentifier);
        postParams.Add("platform", SystemInfo.deviceModel);
        // An unset facebookKey preference is sent as an empty string.
        postParams.Add("facebookKey", PlayerPrefs.GetString("facebookKey"));
        postParams.Add("elo", _elo.ToString());

        StartCoroutine(RequestToWebservice(WebserviceFunctions.SaveElo, postParams));
    }
    private void SaveEloParser(string _answer)
    {
        if (SaveEloCallBack != null)
            SaveEloCallBack();
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction SaveEloAccountParser");
    }
    /// <summary>
    /// Requests the full catalogue and the account. A stored Facebook key decides logWithFacebook,
    /// which is sent as True or False after ToString; _guest is converted the same way. The
    /// registration id comes from the PushFunction singleton and is logged before sending.
    /// </summary>
    public override void GetDatas(bool _guest)
    {
        GA.API.Design.NewEvent("Menu:SignIn:GetDatas");

        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        if (PlayerPrefs.GetString("facebookKey") != string.Empty)
        {
            postParams.Add("logWithFacebook", true);
            postParams.Add("facebookKey", PlayerPrefs.GetString("facebookKey"));
        }
        else
        {
            postParams.Add("logWithFacebook", false);
        }
        postParams.Add("GCMRegistrationId", PushFunction.GetInstance().registrationId);
        DB_Debug.AddLog("registration id : " + PushFunction.GetInstance().registrationId);
        postParams.Add("guest", _guest.ToString());
        Debug.LogWarning("GetDatas " + _guest);
        StartCoroutine(RequestToWebservice(WebserviceFunctions.GetDatas, postParams));
    }
    /// <summary>
    /// Rebuilds all game data from one JSON object. The catalogue sections are read first and the
    /// account last, because the achievement, equipment and solo land lookups during account
    /// loading search the lists built just before. Most values must arrive as JSON strings, since
    /// each is cast with (string) and that cast throws for numbers. A missing required key throws
    /// KeyNotFoundException, and the callback never runs.
    /// </summary>
    private void GetDatasParser(string _answer)
    {
        DB_Debug.AddLog(_answer);
        // Uses as, so a reply that is not a JSON object leaves obj null and the first ContainsKey
        // throws.
        var obj = Json.Deserialize(_answer) as Dictionary<string, System.Object>;
        // The bundle list filled by GetDisconnectedDatasParser is saved here and moved onto the
        // new container, since the container is replaced as a whole on the next line.
        List<BundleData> tempBundle = GameData.GetInstance().datas.listBundles;
        // From here on data and GameData.GetInstance().datas are the same object, so the
        // Get...ById lookups further down see each list as it is filled.
        SaveDataContainer data = GameData.GetInstance().datas = new SaveDataContainer();
        data.listBundles = tempBundle;
        // Records the device clock at the moment of parsing.
        data.lastDataUpdateDeviceTime = DateTime.Now;

        if (obj.ContainsKey("actus")) {
            List<System.Object> listActus= obj["actus"] as List<System.Object>;
            // Both assignments write to the same container, since data is GameData's datas.
            GameData.GetInstance().datas.actus = listActus;
            data.actus = listActus;
        }

        data.listBrands = new List<BrandData>();
        // Each section is a JSON array of objects. The foreach casts every element to a
        // dictionary, so an element that is not an object throws InvalidCastException. Every value
        // is handed to Init as text.
        List<System.Object> brandList = obj["brand"] as List<System.Object>;
        foreach (Dictionary<string, System.Object> brand in brandList)
        {
            BrandData temp = new BrandData();
            temp.Init((string)brand["id"], (string)brand["name"], (string)brand["texture"], (string)brand["order"]);
            data.listBrands.Add(temp);
        }

        data.listBalls = new List<BallData>();
        List<System.Object> ballList = obj["ball"] as List<System.Object>;
        foreach (Dictionary<string, System.Object> ball in ballList)
        {
            BallData temp = new BallData();
            temp.Init((string)ball["id"], (string)ball["name"], (string)ball["prefab"], (string)ball["idBrand"], (string)ball["color"], (string)ball["level"], (string)ball["rank"], (string)ball["accuracyBonus"], (string)ball["rangeBonus"], (string)ball["quickBuyCost"], (string)ball["xfpdCost"], (string)ball["goldCost"]);
            data.listBalls.Add(temp);
        }

        data.listTanks = new List<TankData>();
        List<System.Object> tankList = obj["tank"] as List<System.Object>;
        foreach (Dictionary<string, System.Object> tank in tankList)
        {
            TankData temp = new TankData();
            temp.Init((string)tank["id"], (string)tank["tankLevel"], (string)tank["unlimited"], (string)tank["maxAir"], (string)tank["xfpdCost"], (string)tank["goldCost"]);
            data.listTanks.Add(temp);
        }

        data.listShops = new List<ShopData>();
        List<System.Object> shopList = obj["shop"] as List<System.Object>;
        foreach (Dictionary<string, System.Object> shop in shopList)
        {
            ShopData temp = new ShopData();
            temp.Init((string)shop["id"], (string)shop["name"], (string)shop["prefab"], (string)shop["unlimited"], (string)shop["remainingTime"]);
            data.listShops.Add(temp);
        }

        data.listDiscounts = new List<DiscountData>();
        List<System.Object> discountList = obj["discount"] as List<System.Object>;
        foreach (Dictionary<string, System.Object> discount in discountList)
        {
            DiscountData temp = new DiscountData();
            temp.Init((string)discount["id"], (string)discount["name"], (string)discount["prefab"], (string)discount["priceReduction"], (string)discount["remainingTime"]);
            data.listDiscounts.Add(temp);
        }

        data.listEquipmentUpgrades = new List<EquipmentUpgradeData>();
        List<System.Object> equipmentUpgradeList = obj["equipmentUpgrade"] as List<System.Object>;
        foreach (Dictionary<string, System.Object> equipmentUpgrade in equipmentUpgradeList)
        {
            EquipmentUpgradeData temp = new EquipmentUpgradeData();
            temp.Init((string)equipmentUpgrade["id"], (string)equipmentUpgrade["name"], (string)equipmentUpgrade["prefab"], (string)equipmentUpgrade["type"], (string)equipmentUpgrade["weight"], (string)equipmentUpgrade["accuracyStatic"], (string)equipmentUpgrade["accuracyMove"], (string)equipmentUpgrade["range"], (string)equipmentUpgrade["fireRate"], (string)equipmentUpgrade["capacity"], (string)equipmentUpgrade["totalCapacity"], (string)equipmentUpgrade["reloadSpeed"], (string)equipmentUpgrade["reloadShoot"], (string)equipmentUpgrade["ventilation"], (string)equipmentUpgrade["style"], (string)equipmentUpgrade["xfpdCost"], (string)equipmentUpgrade["goldCost"], (string)equipmentUpgrade["deliveryDelay"]);
            data.listEquipmentUpgrades.Add(temp);
        }


        data.listMecanoUpgrades = new List<MecanoUpgradeData>();
        List<System.Object> mecanoUpgradeList = obj["mecanoUpgrade"] as List<System.Object>;
        foreach (Dictionary<string, System.Object> mecanoUpgrade in mecanoUpgradeList)
        {
            MecanoUpgradeData temp = new MecanoUpgradeData();
            temp.Init((string)mecanoUpgrade["id"], (string)mecanoUpgrade["name"], (string)mecanoUpgrade["weight"], (string)mecanoUpgrade["accuracyStatic"], (string)mecanoUpgrade["accuracyMove"], (string)mecanoUpgrade["range"], (string)mecanoUpgrade["fireRate"], (string)mecanoUpgrade["capacity"], (string)mecanoUpgrade["totalCapacity"], (string)mecanoUpgrade["reloadSpeed"], (string)mecanoUpgrade["ventilation"], (string)mecanoUpgrade["style"], (string)mecanoUpgrade["duration"], (string)mecanoUpgrade["xfpdCost"], (string)mecanoUpgrade["goldCost"]);
            data.listMecanoUpgrades.Add(temp);
        }
        data.listColors = new List<ColorData>();
        List<System.Object> colorList = obj["color"] as List<System.Object>;
        foreach (Dictionary<string, System.Object> color in colorList)
        {
            ColorData temp = new ColorData();
            // Color keys use the capitalised Name, MajorRgb and MinorRgb, unlike the lower-case
            // keys of the other sections.
            temp.Init((string)color["id"], (string)color["Name"], (string)color["MajorRgb"], (string)color["MinorRgb"]);
            data.listColors.Add(temp);
        }
        data.listAchievements = new List<AchievementData>();
        List<System.Object> achievementList = obj["achievement"] as List<System.Object>;
        foreach (Dictionary<string, System.Object> achievement in achievementList)
        {
            AchievementData temp = new AchievementData();
            temp.Init((string)achievement["id"], (string)achievement["name"], (string)achievement["statName"], (string)achievement["amount"], (string)achievement["xfpdReward"], (string)achievement["goldReward"], (string)achievement["xpReward"], (string)achievement["ballIdReward"], (string)achievement["ballRewardQuantity"]);
            data.listAchievements.Add(temp);
        }

        data.listGameTypes = new List<GameTypeData>();
        List<System.Object> gameTypeList = obj["gameType"] as List<System.Object>;
        foreach (Dictionary<string, System.Object> gameType in gameTypeList)
        {
            GameTypeData temp = new GameTypeData();
            temp.Init((string)gameType["id"], (string)gameType["name"], (string)gameType["prefabName"], (string)gameType["useMaxGameDuration"], (string)gameType["maxGameDuration"], (string)gameType["useMaxRoundDuration"], (string)gameType["maxRoundDuration"], (string)gameType["roundScoreToWin"], (string)gameType["gameScoreToWin"], (string)gameType["xfpdBase"], (string)gameType["goldBase"], (string)gameType["xpBase"], (string)gameType["xfpdVictory"], (string)gameType["goldVictory"], (string)gameType["xpVictory"], (string)gameType["xfpdHit"], (string)gameType["goldHit"], (string)gameType["xpHit"], (string)gameType["xfpdObjective"], (string)gameType["goldObjective"], (string)gameType["xpObjective"], (string)gameType["pingLimit"], (string)gameType["requiredLevel"], (string)gameType["playerLives"]);
            data.listGameTypes.Add(temp);
        }

        data.listFields = new List<FieldData>();
        List<object> fieldList = obj["field"] as List<System.Object>;
        foreach (Dictionary<string, System.Object> field in fieldList)
        {
            FieldData temp = new FieldData();
            // gameTypes stays a raw list of JSON values for FieldData.Init.
            temp.Init((string)field["id"], (string)field["name"], (string)field["scene"], (string)field["thumbnailName"], (List<object>)field["gameTypes"]);
            data.listFields.Add(temp);
        }


        data.gameInfos = new GameInfos();
        List<System.Object> infosDataList = obj["infosData"] as List<System.Object>;
        // infosData is an array, but only its first object is read; an empty array throws.
        Dictionary<string, System.Object> infosData = infosDataList[0] as Dictionary<string, System.Object>;
        // All ten settings must be present as strings, or the indexer throws before GameInfos is
        // filled.
        data.gameInfos.Init((string)infosData["bundlesParentURL"], (string)infosData["gameVersion"], (string)infosData["airUpdateDelayMin"], (string)infosData["maintenance"], (string)infosData["maintenanceMessage"], (string)infosData["maxRoomPlayers"], (string)infosData["maxPlayersPerGame"], (string)infosData["minPlayersPerGame"], (string)infosData["allowedTimeToJoin"], (string)infosData["timeBetweenMatchmaking"]);

        data.listRanks = new List<RankData>();
        List<object> rankList = obj["rank"] as List<System.Object>;
        foreach (Dictionary<string, System.Object> rank in rankList)
        {
            RankData temp = new RankData();
            temp.Init((string)rank["id"], (string)rank["name"], (string)rank["nbrLevel"], (string)rank["xpLevel"]);
            data.listRanks.Add(temp);
        }

        data.listDailyBonus = new List<DailyBonusData>();
        List<object> dailyBonusList = obj["dailyBonus"] as List<System.Object>;
        foreach (Dictionary<string, System.Object> dailyBonus in dailyBonusList)
        {
            DailyBonusData temp = new DailyBonusData();
            temp.Init((string)dailyBonus["id"], (string)dailyBonus["dayNumber"], (string)dailyBonus["xfpdReward"], (string)dailyBonus["goldReward"]);
            data.listDailyBonus.Add(temp);
        }

        data.listEquipments = new List<EquipmentData>();
        List<object> equipmentList = obj["equipment"] as List<System.Object>;
        foreach (Dictionary<string, System.Object> equipment in equipmentList)
        {
            EquipmentData temp = new EquipmentData();
            // The usable upgrade, mecano upgrade and colour lists are passed as raw JSON lists.
            // These entries must exist before the account's playerEquipment is loaded onto them
            // below.
            temp.Init((string)equipment["id"], (string)equipment["name"], (string)equipment["prefab"], (string)equipment["brandId"], (string)equipment["type"], (string)equipment["tier"], (string)equipment["shopId"], (string)equipment["discountId"], (List<object>)equipment["usableUpgrades"], (List<object>)equipment["usableMecanoUpgrades"], (List<object>)equipment["usableEquipmentColor"], (string)equipment["weight"], (string)equipment["accuracyStatic"], (string)equipment["accuracyMove"], (string)equipment["range"], (string)equipment["fireRate"], (string)equipment["capacity"], (string)equipment["totalCapacity"], (string)equipment["reloadSpeed"], (string)equipment["reloadShoot"], (string)equipment["ventilation"], (string)equipment["style"], (string)equipment["xfpdCost"], (string)equipment["goldCost"], (string)equipment["deliveryDelay"], (string)equipment["baseColorId"], (string)equipment["onlyInSolo"]);
            data.listEquipments.Add(temp);
        }

        data.listEquipmentPacks = new List<EquipmentPackData>();
        List<object> equipmentPackList = obj["equipmentPack"] as List<System.Object>;
        foreach (Dictionary<string, object> equipmentPacks in equipmentPackList)
        {
            EquipmentPackData temp = new EquipmentPackData();
            temp.Init((string)equipmentPacks["id"], (string)equipmentPacks["name"], (string)equipmentPacks["prefab"], (string)equipmentPacks["xfpdCost"], (string)equipmentPacks["goldCost"], (string)equipmentPacks["remainingTime"], (string)equipmentPacks["unlimited"], (string)equipmentPacks["deliveryDelay"], (List<object>)equipmentPacks["equipments"]);
            data.listEquipmentPacks.Add(temp);
        }

        data.listSoloLands = new List<SoloLandsData>();
        // Unlike the sections above, soloLands may be missing. listSoloLands is then empty before
        // any soloMaps entry is looked up.
        if (obj.ContainsKey("soloLands"))
        {
            List<object> soloLandsList = obj["soloLands"] as List<System.Object>;
            foreach (Dictionary<string, object> soloLands in soloLandsList)
            {
                SoloLandsData temp = new SoloLandsData();
                // Levels must be a JSON object and rewardItems an array for these casts to
                // succeed.
                temp.Init((string)soloLands["id"], (string)soloLands["name"], (string)soloLands["starsRequired"], (string)soloLands["starsToFinishWorld"], (Dictionary<string, System.Object>)soloLands["Levels"], (List<System.Object>)soloLands["rewardItems"]);
                data.listSoloLands.Add(temp);
            }
        }

        data.player = new PlayerData();
        List<System.Object> accountList = obj["account"] as List<System.Object>;
        // Only the first entry of the account array is used.
        Dictionary<string, System.Object> account = accountList[0] as Dictionary<string, System.Object>;
        List<object> friends = new List<object>();
        // friends is an empty list when the key is missing, and null when the key is present but
        // not an array.
        if (account.ContainsKey("friends"))
        {
            friends = account["friends"] as List<object>;
        }

        // boostXP defaults to the string 1 when the key is missing.
        string boostXP = account.ContainsKey("boostXP") ? (string)account["boostXP"] : "1"; ;

        List<int> arrayPromos = new List<int>();
        if (account.ContainsKey("promo"))
        {
            // Each promo entry may be a number or a string, since it goes through ToString before
            // int.Parse; ["3", 7] gives 3 and 7.
            arrayPromos = ((List<System.Object>)account["promo"]).Select(s => int.Parse(s.ToString())).ToList();
        }

        // consecutiveDay alone uses ToString instead of a string cast, so it may arrive as a JSON
        // number.
        data.player.Init((string)account["id"], (string)account["pseudo"], (string)account["mail"], (string)account["xfpd"], (string)account["gold"], (string)account["currentRankId"], (string)account["level"], (string)account["xp"], ( account["consecutiveDay"]).ToString(), (string)account["newBonus"], (string)account["currentTankId"], (string)account["currentBallId"], (string)account["airActual"], (string)account["delayBeforeAirUpdate"], (string)account["elo"], (string)account["k"], (string)account["playTime"], (string)account["victoryNbr"], (string)account["defeatNbr"], (string)account["hitNbr"], (string)account["outNbr"], (string)account["totalXFPDEarned"], (string)account["totalGoldEarned"], (string)account["totalXPEarned"], (string)account["inscriptionDate"], (string)account["lastConnectionDate"], (string)account["registrationID"], friends, boostXP, arrayPromos);


        // playerAchievements and playerEquipment are required arrays inside the account object.
        List<System.Object> playerAchievementList = account["playerAchievements"] as List<System.Object>;
        foreach (Dictionary<string, System.Object> playerAchievement in playerAchievementList)
        {
            // Looks the id up in the achievement list built above. Found entries are marked with
            // True and the unlock date; unknown ids are logged and skipped.
            AchievementData achievement = GameData.GetInstance().datas.GetAchievmentById(int.Parse((string)playerAchievement["id"]));
            if (achievement != null)
            {
                achievement.Load("True", (string)playerAchievement["unlockDate"]);
            }
            else
            {
                DB_Debug.AddLogError("Aucun achievment avec l'ID : " + (string)playerAchievement["id"]);
            }
        }

        List<System.Object> playerEquipmentList = account["playerEquipment"] as List<System.Object>;
        foreach (Dictionary<string, System.Object> playerEquipment in playerEquipmentList)
        {
            // Applies ownership, equipped state, upgrades, mecano upgrades, colours and remaining
            // time onto the entry from the equipment list. Ids missing from that list are logged
            // and skipped.
            EquipmentData equipment = GameData.GetInstance().datas.GetEquipmentById(int.Parse((string)playerEquipment["id"]));
            if (equipment != null)
            {
                equipment.Load((string)playerEquipment["owned"], (string)playerEquipment["equiped"], (List<object>)playerEquipment["actualUpgrades"], (List<object>)playerEquipment["actualMecanoUpgrades"], (List<object>)playerEquipment["actualEquipmentColors"], (string)playerEquipment["remainingTime"]);
            }
            else
            {
                DB_Debug.AddLogError("Aucun équipement avec l'ID : " + (string)playerEquipment["id"]);
            }
        }

        if (account.ContainsKey("soloMaps"))
        {
            // soloMaps is an object keyed by land id written as text. Each key must parse as an
            // integer: "2" looks up land 2, and a non-numeric key throws FormatException.
            var soloMaps = account["soloMaps"] as Dictionary<string, System.Object>;
            foreach (var key in soloMaps.Keys)
            {
                SoloLandsData soloLand = GameData.GetInstance().datas.GetSoloLandByID(int.Parse(key));
                if (soloLand != null)
                {
                    Dictionary<string, System.Object> map = soloMaps[key] as Dictionary<string, System.Object>;
                    // Applies collected stars, reward state and per-level data onto the land built
                    // above.
                    soloLand.Load((string)map["totalStarsCollected"], (string)map["rewardObtained"], (Dictionary<string, System.Object>)map["Levels"]);
                }
                else
                {
                    DB_Debug.AddLogError("Aucune map solo avec l'ID : " + key);
                }
            }
        }

        // listPromos is only replaced when promos is present; otherwise the new container keeps
        // whatever value it started with.
        if (obj.ContainsKey("promos")) {
            data.listPromos = new List<PromoData>();
            List<System.Object> promoList = obj["promos"] as List<System.Object>;
            foreach (Dictionary<string, System.Object> _promo in promoList) {
                Debug.Log("ici");
                PromoData temp = new PromoData();
                temp.Init((string)_promo["id"], (string)_promo["name"], (string)_promo["equipmentID"], (string)_promo["xfpd"], (string)_promo["enabled"], (string)_promo["sku"]);
                data.listPromos.Add(temp);
            }
        }




        // The callback gets the same container that is already installed in GameData.
        if (GetDatasCallback != null)
            GetDatasCallback(data);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction GetDatas");
    }
    /// <summary>
    /// Sends no fields besides function and clientversion, so no credentials are needed.
    /// </summary>
    public override void GetDisconnectedDatas()
    {
        Hashtable postParams = new Hashtable();

        StartCoroutine(RequestToWebservice(WebserviceFunctions.GetDisconnectedDatas, postParams));
    }
    /// <summary>
    /// Updates the existing container in place rather than replacing it: a rebuilt bundle list and
    /// a fresh GameInfos holding the version, bundle URL and maintenance fields. gameVersion is
    /// parsed with the invariant culture, so "1.5" gives 1.5 even where the device uses a comma. A
    /// later GetDatasParser keeps listBundles but replaces gameInfos.
    /// </summary>
    private void GetDisconnectedDatasParser(string _answer)
    {
        var obj = Json.Deserialize(_answer) as Dictionary<string, System.Object>;

        SaveDataContainer data = GameData.GetInstance().datas;

        // The previous bundle list is discarded and rebuilt from the bundles array.
        data.listBundles = new List<BundleData>();
        List<object> list = obj["bundles"] as List<System.Object>;
        foreach (Dictionary<string, object> bundle in list)
        {
            BundleData temp = new BundleData();
            temp.Init((string)bundle["id"], (string)bundle["name"], (string)bundle["version"], (string)bundle["activated"]);
            data.listBundles.Add(temp);
        }
        data.gameInfos = new GameInfos();
        data.gameInfos.version = float.Parse((string)obj["gameVersion"], System.Globalization.CultureInfo.InvariantCulture);
        data.gameInfos.bundlesParentURL = (string)obj["bundlesParentURL"];
        // maintenance must be a boolean string such as true or False, or Boolean.Parse throws.
        data.gameInfos.maintenance = Boolean.Parse((string)obj["maintenance"]);
        data.gameInfos.maintenanceMessage = (string)obj["maintenanceMessage"];
        // The callback gets the raw decoded dictionary, not the container; when no callback is
        // set, nothing is logged.
        if (GetDisconnectedDatasCallback != null)
            GetDisconnectedDatasCallback(obj);
    }
    #endregion
    #region Réseau
    /// <summary>
    /// Sends the stored credentials with the caller's version. The callback only learns of success;
    /// failures go to CouldJoinGameCallbackError.
    /// </summary>
    public override void CouldJoinGame(string _version)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("version", _version);
        GA.API.Design.NewEvent("InGame:Game:CouldJoinGame");
        StartCoroutine(RequestToWebservice(WebserviceFunctions.CouldJoinGame, postParams));
    }
    private void CouldJoinGameParser(string _answer)
    {
        if (CouldJoinGameCallback != null)
            CouldJoinGameCallback();
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction CouldJoinGame");
    }

    /// <summary>
    /// Sends the stored email and password, and the reply reports the air left.
    /// </summary>
    public override void LeaveQueueWhenGameFound()
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        GA.API.Design.NewEvent("Menu:SignIn:LeaveQueueWhenGameFound");
        StartCoroutine(RequestToWebservice(WebserviceFunctions.LeaveQueueWhenGameFound, postParams));
    }
    /// <summary>
    /// remainingAir must be a string of digits: "40" becomes 40.
    /// </summary>
    private void LeaveQueueWhenGameFoundParser(string _answer)
    {
        // The direct cast means a reply that is JSON but not an object throws
        // InvalidCastException.
        IDictionary obj = (IDictionary)Json.Deserialize(_answer);

        if (LeaveQueueWhenGameFoundCallback != null)
            LeaveQueueWhenGameFoundCallback(int.Parse((string)obj["remainingAir"]));
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction LeaveQueueWhenGameFound");
    }

    /// <summary>
    /// Sends the stored email and password; the parser reads remainingAir the same way as
    /// LeaveQueueWhenGameFoundParser.
    /// </summary>
    public override void JoinGame()
    {
        GA.API.Design.NewEvent("InGame:Game:JoinGame");
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        StartCoroutine(RequestToWebservice(WebserviceFunctions.JoinGame, postParams));
    }
    private void JoinGameParser(string _answer)
    {
        IDictionary obj = (IDictionary)Json.Deserialize(_answer);

        if (JoinGameCallback != null)
            JoinGameCallback(int.Parse((string)obj["remainingAir"]));
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction JoinGame");
    }


    /// <summary>
    /// The master client id must be a key of _playersInfos, or the indexer throws before anything
    /// is sent. The region name comes from the PreferedRegion preference cast to CloudServerRegion;
    /// with no stored value GetInt returns 0, so the name of the enum's zero value is sent. The
    /// players go as one JSON string field, such as [{"name":"A","team":"1"}].
    /// </summary>
    public override void StartGame(int _masterClientID, float _averageWaitingTime, string _mapName, Dictionary<int, PlayerParams> _playersInfos)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("email", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("averageWaitingTime", _averageWaitingTime);
        postParams.Add("mapName", _mapName);
        postParams.Add("masterNickname", _playersInfos[_masterClientID].GetPseudo());
        postParams.Add("photonRegion", ((CloudServerRegion)PlayerPrefs.GetInt("PreferedRegion")).ToString() );
        IList<IDictionary<string, string>> listPlayer = new List<IDictionary<string, string>>();
        foreach (var info in _playersInfos)
        {
            IDictionary<string, string> player = new Dictionary<string, string>();
            player.Add("name", info.Value.GetPseudo());
            player.Add("team", info.Value.actualTeam.ToString());
            listPlayer.Add(player);
        }
        postParams.Add("listPlayer", Json.Serialize(listPlayer));
        // Writes every field to the error log, with the password value replaced by ***.
        foreach (string key in postParams.Keys)
        {
            DB_Debug.AddLogError(key + " => " + (key == "password" ? (object)"***" : postParams[key]));
        }
        GA.API.Design.NewEvent("InGame:Game:StartGame:" + ((CloudServerRegion)PlayerPrefs.GetInt("PreferedRegion")).ToString());
        StartCoroutine(RequestToWebservice(WebserviceFunctions.StartGame, postParams));
    }
    /// <summary>
    /// The game id from the reply is passed on as text, whatever its JSON type.
    /// </summary>
    private void StartGameParser(string _answer)
    {
        IDictionary obj = (IDictionary)Json.Deserialize(_answer);

        if (StartGameCallback != null)
            StartGameCallback(obj["id"].ToString());
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction StartGame");
    }

    /// <summary>
    /// _gameInfos must hold PlayerHit, PlayerOut and PlayerDecisivesActions, which are sent as JSON
    /// text, plus GameType and gameId, which are converted with ToString. If GameType or gameId is
    /// null, the coroutine throws while building the form. Teams come from GetTeam here, where
    /// StartGame reads actualTeam.
    /// </summary>
    public override void EndGame(bool _win, Dictionary<int, PlayerParams> _players, Hashtable _gameInfos, int _billeId, int _nbrBilles)
    {
        Hashtable postParams = new Hashtable();
        // This request, like StartGame, BuyTankUpgrade and BuyPackage, names the address field
        // email, where most other requests use mail.
        postParams.Add("email", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("winner", _win.ToString());
        IList<IDictionary<string, string>> listPlayer = new List<IDictionary<string, string>>();
        foreach (var info in _players)
        {
            IDictionary<string, string> player = new Dictionary<string, string>();
            player.Add("name", info.Value.GetPseudo());
            player.Add("team", info.Value.GetTeam().ToString());
            listPlayer.Add(player);
        }

        // MiniJSON serializes each value, so lists and dictionaries travel as JSON text inside a
        // single form field.
        postParams.Add("hit", Json.Serialize(_gameInfos["PlayerHit"]));
        postParams.Add("out", Json.Serialize(_gameInfos["PlayerOut"]));
        postParams.Add("decisivesActions", Json.Serialize(_gameInfos["PlayerDecisivesActions"]));
        postParams.Add("gameType", _gameInfos["GameType"]);
        postParams.Add("gameId", _gameInfos["gameId"]);
        postParams.Add("listPlayer", Json.Serialize(listPlayer));
        postParams.Add("ballId", _billeId);
        postParams.Add("ballQuantity", _nbrBilles);
        GA.API.Design.NewEvent("InGame:Game:EndGame");
        StartCoroutine(RequestToWebservice(WebserviceFunctions.EndGame, postParams));
    }
    private void EndGameParser(string _answer)
    {
        if (EndGameCallback != null)
            EndGameCallback();
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction EndGame");
    }
    #endregion
    #region Achats
    /// <summary>
    /// Sends the stored credentials and the device key with the tank id.
    /// </summary>
    public override void BuyTankUpgrade(int _tankId)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("email", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("deviceKey", GameData.deviceIdentifier);
        postParams.Add("tankId", _tankId);

        StartCoroutine(RequestToWebservice(WebserviceFunctions.BuyTankUpgrade, postParams));
    }
    /// <summary>
    /// Convert.ToInt32 accepts idTank as a JSON number or a digit string, so 3 and "3" both give 3.
    /// </summary>
    private void BuyTankUpgradeParser(string _answer)
    {
        var obj = Json.Deserialize(_answer) as Dictionary<string, System.Object>;
        int tankId = System.Convert.ToInt32(obj["idTank"]);
        if (BuyTankUpgradeCallback != null)
            BuyTankUpgradeCallback(tankId);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction BuyTankUpgrade");
    }
    /// <summary>
    /// Sends the stored credentials and the device key; the reply carries the new air and gold
    /// amounts.
    /// </summary>
    public override void BuyFillInAir()
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("deviceKey", GameData.deviceIdentifier);
        GA.API.Design.NewEvent("InGame:Game:BuyFillInAir");
        StartCoroutine(RequestToWebservice(WebserviceFunctions.BuyFillInAir, postParams));
    }
    /// <summary>
    /// airActual and gold go through Convert.ToInt32. A missing key reads as null through
    /// IDictionary, and Convert turns that null into 0.
    /// </summary>
    private void BuyFillInAirParser(string _answer)
    {
        IDictionary obj = (IDictionary)Json.Deserialize(_answer);
        if (BuyFillInAirCallback != null)
            BuyFillInAirCallback(System.Convert.ToInt32(obj["airActual"]), System.Convert.ToInt32(obj["gold"]));
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction BuyFillInAir");
    }

    /// <summary>
    /// Shows the localised waiting message before the request is built. The decoded reply goes to
    /// the callback unchanged.
    /// </summary>
    public override void BuyBalls(int _ballsId)
    {
        PopupBuilder.GetInstance().ShowWaitingMessage(Localization.instance.Get("Waiting"));
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("deviceKey", GameData.deviceIdentifier);
        postParams.Add("ballsId", _ballsId);
        GA.API.Design.NewEvent("InGame:Game:BuyBalls:" + _ballsId);
        StartCoroutine(RequestToWebservice(WebserviceFunctions.BuyBalls, postParams));
    }
    private void BuyBallsParser(string _answer)
    {
        IDictionary obj = (IDictionary)Json.Deserialize(_answer);
        if (BuyBallsCallback != null)
            BuyBallsCallback(obj);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction BuyBalls");
    }

    /// <summary>
    /// Same form as BuyBalls but under BuyQuickReloadBalls, and without the waiting message.
    /// </summary>
    public override void BuyQuickReloadBalls(int _ballsId)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("deviceKey", GameData.deviceIdentifier);
        postParams.Add("ballsId", _ballsId);
        GA.API.Design.NewEvent("InGame:Game:BuyQuickReloadBalls:" + _ballsId);
        StartCoroutine(RequestToWebservice(WebserviceFunctions.BuyQuickReloadBalls, postParams));
    }
    private void BuyQuickReloadBallsParser(string _answer)
    {
        IDictionary obj = (IDictionary)Json.Deserialize(_answer);
        if (BuyQuickReloadBallsCallback != null)
            BuyQuickReloadBallsCallback(obj);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction BuyBalls");
    }

    /// <summary>
    /// Shows the waiting message, then sends the equipment id with the stored credentials and the
    /// device key.
    /// </summary>
    public override void BuyEquipment(int _equipmentId)
    {
        PopupBuilder.GetInstance().ShowWaitingMessage(Localization.instance.Get("Waiting"));
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("deviceKey", GameData.deviceIdentifier);
        postParams.Add("equipmentId", _equipmentId);

        StartCoroutine(RequestToWebservice(WebserviceFunctions.BuyEquipment, postParams));
    }
    private void BuyEquipmentParser(string _answer)
    {
        IDictionary obj = (IDictionary)Json.Deserialize(_answer);
        if (BuyEquipmentCallback != null)
            BuyEquipmentCallback(obj);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction BuyEquipment");
    }

    /// <summary>
    /// The package id is sent under the field name package.
    /// </summary>
    public override void BuyPackage(int _packageId)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("email", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("deviceKey", GameData.deviceIdentifier);
        postParams.Add("package", _packageId);

        StartCoroutine(RequestToWebservice(WebserviceFunctions.BuyPackage, postParams));
    }
    private void BuyPackageParser(string _answer)
    {
        IDictionary obj = (IDictionary)Json.Deserialize(_answer);
        if (BuyPackageCallback != null)
            BuyPackageCallback(obj);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction BuyPackage");
    }

    /// <summary>
    /// Sends the equipment id; the decoded reply object goes to the callback as it is.
    /// </summary>
    public override void BuyQuickDelivery(int _equipmentId)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("deviceKey", GameData.deviceIdentifier);
        postParams.Add("equipmentId", _equipmentId);
        GA.API.Design.NewEvent("InGame:Game:BuyQuickDelivery:" + _equipmentId);
        StartCoroutine(RequestToWebservice(WebserviceFunctions.BuyQuickDelivery, postParams));
    }
    private void BuyQuickDeliveryParser(string _answer)
    {
        IDictionary obj = (IDictionary)Json.Deserialize(_answer);
        if (BuyQuickDeliveryCallback != null)
            BuyQuickDeliveryCallback(obj);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction BuyQuickDelivery");
    }

    /// <summary>
    /// Sends both the equipment and colour ids; the event name joins them with a colon, for example
    /// InGame:Game:BuyColor:5:2.
    /// </summary>
    public override void BuyColor(int _equipmentId, int _colorId)
    {
        PopupBuilder.GetInstance().ShowWaitingMessage(Localization.instance.Get("Waiting"));
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("deviceKey", GameData.deviceIdentifier);
        postParams.Add("equipmentId", _equipmentId);
        postParams.Add("colorId", _colorId);
        GA.API.Design.NewEvent("InGame:Game:BuyColor:" + _equipmentId + ":" + _colorId);
        StartCoroutine(RequestToWebservice(WebserviceFunctions.BuyColor, postParams));
    }
    private void BuyColorParser(string _answer)
    {
        IDictionary obj = (IDictionary)Json.Deserialize(_answer);
        if (BuyColorCallback != null)
            BuyColorCallback(obj);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction BuyColor");
    }

    /// <summary>
    /// Shows the waiting message, then sends the equipment id and the upgrade id.
    /// </summary>
    public override void BuyEquipmentUpgrade(int _equipmentId, int _equipmentUpgradeId)
    {
        PopupBuilder.GetInstance().ShowWaitingMessage(Localization.instance.Get("Waiting"));
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("deviceKey", GameData.deviceIdentifier);
        postParams.Add("equipmentId", _equipmentId);
        postParams.Add("equipmentUpgradeId", _equipmentUpgradeId);

        StartCoroutine(RequestToWebservice(WebserviceFunctions.BuyEquipmentUpgrade, postParams));
    }
    private void BuyEquipmentUpgradeParser(string _answer)
    {
        IDictionary obj = (IDictionary)Json.Deserialize(_answer);
        if (BuyEquipmentUpgradeCallback != null)
            BuyEquipmentUpgradeCallback(obj);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction BuyEquipmentUpgrade");
    }
    /// <summary>
    /// Sends the equipment id and the mecano upgrade id with the stored credentials.
    /// </summary>
    public override void BuyMecanoUpgrade(int _equipmentId, int _mecanoUpgradeId)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("deviceKey", GameData.deviceIdentifier);
        postParams.Add("equipmentId", _equipmentId);
        postParams.Add("mecanoUpgradeId", _mecanoUpgradeId);

        StartCoroutine(RequestToWebservice(WebserviceFunctions.BuyMecanoUpgrade, postParams));
    }
    /// <summary>
    /// The callback gets both ids as returned by the server, each converted by Convert.ToInt32.
    /// With the as cast, a reply that is not an object makes obj null and the indexer throws.
    /// </summary>
    private void BuyMecanoUpgradeParser(string _answer)
    {
        var obj = Json.Deserialize(_answer) as Dictionary<string, System.Object>;
        int equipmentId = System.Convert.ToInt32(obj["idEquipment"]);
        int mecanoUpgradeId = System.Convert.ToInt32(obj["idMecanoUpgrade"]);
        if (BuyMecanoUpgradeCallback != null)
            BuyMecanoUpgradeCallback(equipmentId, mecanoUpgradeId);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction BuyMecanoUpgrade");
    }
    #endregion
    #region Utiliser un équipement
    /// <summary>
    /// Shows the waiting message, then sends the new equipment id, _oldId and the colour id; the
    /// decoded reply goes to the callback.
    /// </summary>
    public override void EquipItem(int _equipmentId, int _oldId, int _colorId)
    {
        PopupBuilder.GetInstance().ShowWaitingMessage(Localization.instance.Get("Waiting"));
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("deviceKey", GameData.deviceIdentifier);
        postParams.Add("equipmentId", _equipmentId);
        postParams.Add("oldId", _oldId);
        postParams.Add("colorId", _colorId);
        GA.API.Design.NewEvent("InGame:Game:EquipItem:" + _equipmentId + ":" + _colorId);
        StartCoroutine(RequestToWebservice(WebserviceFunctions.EquipItem, postParams));
    }
    private void EquipItemParser(string _answer)
    {
        IDictionary obj = (IDictionary)Json.Deserialize(_answer);
        if (EquipItemCallback != null)
            EquipItemCallback(obj);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction EquipItem");
    }

    public override void EquipBalls(int _ballId)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("deviceKey", GameData.deviceIdentifier);
        postParams.Add("ballId", _ballId);
        GA.API.Design.NewEvent("InGame:Game:EquipBalls:" + _ballId);
        StartCoroutine(RequestToWebservice(WebserviceFunctions.EquipBalls, postParams));
    }
    /// <summary>
    /// The ballId in the reply is converted for EquipBallCallback, and a missing key gives 0.
    /// </summary>
    private void EquipBallsParser(string _answer)
    {
        IDictionary obj = (IDictionary)Json.Deserialize(_answer);
        if (EquipBallCallback != null)
            EquipBallCallback(System.Convert.ToInt32(obj["ballId"]));
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction EquipBall");
    }
    #endregion
    #region Purchase
    /// <summary>
    /// _gold is sent as True or False; the reply body is not read.
    /// </summary>
    public override void SavePurchase(bool _gold, int _amount, int _purchaseKey)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("deviceKey", GameData.deviceIdentifier);
        postParams.Add("gold", _gold);
        postParams.Add("amount", _amount);
        postParams.Add("purchaseKey", _purchaseKey);

        StartCoroutine(RequestToWebservice(WebserviceFunctions.SavePurchase, postParams));
    }
    private void SavePurchaseParser(string _answer)
    {
        if (SavePurchaseCallback != null)
            SavePurchaseCallback();
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction SavePurchase");
    }

    /// <summary>
    /// Sends the purchase key with the stored credentials; the callback takes no arguments.
    /// </summary>
    public override void ValidPurchase(int _purchaseKey)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("deviceKey", GameData.deviceIdentifier);
        postParams.Add("purchaseKey", _purchaseKey);

        StartCoroutine(RequestToWebservice(WebserviceFunctions.ValidPurchase, postParams));
    }
    private void ValidPurchaseParser(string _answer)
    {
        if (ValidPurchaseCallback != null)
            ValidPurchaseCallback();
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction ValidPurchase");
    }
    #endregion

    /// <summary>
    /// Sends the achievement id with the stored credentials and the device key.
    /// </summary>
    public override void DoAchievment(int _idAchievment)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("deviceKey", GameData.deviceIdentifier);
        postParams.Add("idAchievment", _idAchievment);

        StartCoroutine(RequestToWebservice(WebserviceFunctions.DoAchievment, postParams));
    }

    /// <summary>
    /// The reply is a bare JSON number such as 12, which Deserialize returns as a long and
    /// Convert.ToInt32 narrows to 12. Text that is not JSON deserializes to null and becomes 0, and
    /// a value beyond the int range throws OverflowException.
    /// </summary>
    private void DoAchievmentParser(string _answer)
    {
        var obj = System.Convert.ToInt32(Json.Deserialize(_answer));
        if (DoAchievmentCallback != null)
            DoAchievmentCallback(obj);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction DoAchievment");
    }

    /// <summary>
    /// Sends only the stored email, with no password, plus the world id, map id and star count.
    /// </summary>
    public override void SetSoloProgression(int _idWorld, int _idMap, int _stars)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("stars", _stars);
        postParams.Add("idMap", _idMap);
        postParams.Add("idWorld", _idWorld);
        StartCoroutine(RequestToWebservice(WebserviceFunctions.SetSoloProgression, postParams));
    }
    /// <summary>
    /// Uses a direct cast, so a reply that is JSON but not an object throws InvalidCastException
    /// before the callback runs.
    /// </summary>
    public void SetSoloProgressionParser(string _answer)
    {
        var obj = (Dictionary<string, System.Object>)Json.Deserialize(_answer);
        if (SetSoloProgressionCallback != null)
            SetSoloProgressionCallback(obj);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction EquipBall");
    }

    #region  DATA A Transférer
    /// <summary>
    /// Carries no fields of its own; the parser forwards the reply text as is.
    /// </summary>
    public override void GetAwaitingTime()
    {
        Hashtable postParams = new Hashtable();

        StartCoroutine(RequestToWebservice(WebserviceFunctions.GetAwaitingTime, postParams));
    }

    private void GetAwaitingTimeParser(string _answer)
    {
        if (GetAwaitingTimeCallback != null)
            GetAwaitingTimeCallback(_answer);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction GetAwaitingTimeCallback");
    }

    /// <summary>
    /// Takes the email from the loaded player data rather than PlayerPrefs, so GetDatas must have
    /// completed or this throws.
    /// </summary>
    public override void SendUsedInstantRespawn(int usedInstantRespawnTotalCost)
    {
        Hashtable postParams = new Hashtable();

        postParams.Add("mail", GameData.GetInstance().datas.player.mail);
        postParams.Add("totalCost", usedInstantRespawnTotalCost);

        StartCoroutine(RequestToWebservice(WebserviceFunctions.SendUsedInstantRespawn, postParams));
    }

    /// <summary>
    /// Also reads the email from the loaded player, and sends the four counts as integers; the
    /// parser expects xfpd and xp back as digit strings.
    /// </summary>
    public override void SendEndGameDeathmatch(int xfpValue, int expValue, int hitCount, int outCount)
    {
        Hashtable postParams = new Hashtable();

        postParams.Add("mail", GameData.GetInstance().datas.player.mail);
        postParams.Add("xfpd", xfpValue);
        postParams.Add("xp", expValue);
        postParams.Add("hit", hitCount);
        postParams.Add("out", outCount);

        StartCoroutine(RequestToWebservice(WebserviceFunctions.SendEndGameDeathmatch, postParams));
    }

    /// <summary>
    /// Has no effect in this class.
    /// </summary>
    public override void SaveStat()
    {
    }

    /// <summary>
    /// Returns the device clock at the moment of the call, not the lastDataUpdateDeviceTime stored
    /// by GetDatasParser.
    /// </summary>
    public override System.DateTime GetLastDataUpdateDeviceTime()
    {
        return System.DateTime.Now;
    }

    /// <summary>
    /// Sends no fields; the parser expects a JSON array and passes null to the callback when the
    /// reply is anything else.
    /// </summary>
    public override void GetActu()
    {
        Hashtable postParams = new Hashtable();

        StartCoroutine(RequestToWebservice(WebserviceFunctions.GetActu, postParams));
    }

    private void GetActuParser(string _answer)
    {
        var obj = Json.Deserialize(_answer) as List<System.Object>;
        if (GetActuCallback != null)
            GetActuCallback(obj);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction GetActu");
    }

    /// <summary>
    /// Sends the friend's name with the stored credentials. The reply is decoded as a JSON array,
    /// and an object reply reaches the callback as null.
    /// </summary>
    public override void AddFriend(string _friendName)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("friend", _friendName);

        StartCoroutine(RequestToWebservice(WebserviceFunctions.AddFriend, postParams));
    }

    private void AddFriendParser(string _answer)
    {
        var obj = Json.Deserialize(_answer) as List<System.Object>;
        if (AddFriendCallback != null)
            AddFriendCallback(obj);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction AddFriend");
    }

    /// <summary>
    /// Same form as AddFriend under DeleteFriend; the callback receives the decoded array or null.
    /// </summary>
    public override void DeleteFriend(string _friendName)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("friend", _friendName);

        StartCoroutine(RequestToWebservice(WebserviceFunctions.DeleteFriend, postParams));
    }

    private void DeleteFriendParser(string _answer)
    {
        var obj = Json.Deserialize(_answer) as List<System.Object>;
        if (DeleteFriendCallback != null)
            DeleteFriendCallback(obj);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction DeleteFriend");
    }

    /// <summary>
    /// Sends the equipment id and the level with the stored credentials.
    /// </summary>
    public override void ChangeLevelReward(int _idEquipment, int _level)
    {
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("password", PlayerPrefs.GetString("password"));
        postParams.Add("idEquipment", _idEquipment);
        postParams.Add("level", _level);

        StartCoroutine(RequestToWebservice(WebserviceFunctions.ChangeLevelReward, postParams));
    }

    /// <summary>
    /// The callback receives the decoded object, or null when the reply is not a JSON object.
    /// </summary>
    private void ChangeLevelRewardParser(string _answer)
    {
        var obj = Json.Deserialize(_answer) as Dictionary<string, System.Object>;
        if (ChangeLevelRewardCallback != null)
            ChangeLevelRewardCallback(obj);
        else
            DB_Debug.AddLogError("Pas de callback pour la fonction ChangeLevelReward");
    }

    /// <summary>
    /// Sends the promo id and the stored email, with no password, under the SaveViewedPromo
    /// function. Neither dispatcher has a case for it, so a successful reply is dropped and a
    /// failure only logs Default error.
    /// </summary>
    public override void SendUsedPromo(int _promoID) {
        Hashtable postParams = new Hashtable();
        postParams.Add("mail", PlayerPrefs.GetString("email"));
        postParams.Add("idPromo", _promoID);

        StartCoroutine(RequestToWebservice(WebserviceFunctions.SaveViewedPromo, postParams));
    }
    #endregion
}
