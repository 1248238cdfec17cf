/*
 * Login panel that posts the typed credentials as JSON to the web API, then uses the returned
 * token to log in to the game server. ClickLogin starts the request coroutine, which hides the
 * login button. The completion handler shows the button again on an error or a refusal. On success
 * it stores the token, sends it to the server and starts two coroutines: one polls until the
 * account loses its guest role and then hides the panel, and the other shows the button again
 * after five seconds.
 */
using Newtonsoft.Json;
using RESTClient;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelLogin : PanelBase
{
    public GameObject goButtonLogin;
    public GameObject goButtonRegister;
    public GameObject goButtonGuest;
    public GameObject goButtonSite;

    public GameObject goInputUsername;
    public GameObject goInputPassword;

    public GameObject goTitle;

    Coroutine coroutineWaitingForLogin;

    /// <summary>
    /// Registers the panel as the interface's login panel so the guest bar's Login button can
    /// toggle it. The title, guest and site buttons are optional.
    /// </summary>
    void Start()
    {
        CanvasInterface.Instance.panelLogin = this;

        goButtonLogin.GetComponentInChildren<Text>().text = Translate.Get("Login");
        goButtonLogin.GetComponentInChildren<Button>().onClick.AddListener(() => {
            ClickLogin();
        });

        goButtonRegister.GetComponentInChildren<Text>().text = Translate.Get("Register");
        goButtonRegister.GetComponentInChildren<Button>().onClick.AddListener(() => {
            Application.OpenURL(CommonSettings.REAL_WEBSITE_BASE_URL + "/register");
        });

        if (goTitle) {
            goTitle.GetComponentInChildren<Text>().text = Translate.Get("Login");
        }

        if (goButtonGuest) {
            goButtonGuest.GetComponentInChildren<Text>().text = Translate.Get("Guest");
            goButtonGuest.GetComponentInChildren<Button>().onClick.AddListener(() => {
                Hide();
                CanvasInterface.Instance.startJoysticksAnimation();
            });
        }

        if (goButtonSite) {
            goButtonSite.GetComponentInChildren<Button>().onClick.AddListener(() => {
                Application.OpenURL(CommonSettings.REAL_WEBSITE_BASE_URL + "/");
            });
        }

        goInputUsername.GetComponentInChildren<InputField>().placeholder.GetComponent<Text>().text = Translate.Get("Playername or Email");
        goInputPassword.GetComponentInChildren<InputField>().placeholder.GetComponent<Text>().text = Translate.Get("Password");
    }
    private void Update() {

    }

    /// <summary>
    /// Selects the username field so that typed keys go into it.
    /// </summary>
    internal void AutoFocus() {
        EventSystem.current.SetSelectedGameObject(goInputUsername.gameObject, null);
    }

    internal void ClickLogin() {
        StartCoroutine(CallAuthLogin(RequestAuthLoginCompleted));
    }

    IEnumerator CallAuthLogin(System.Action<IRestResponse<string>> callback = null)
    {
        goButtonLogin.SetActive(false); // Avoid rewriting the same login form over and over

        string url = CommonSettings.API_WEBSITE_BASE_URL + "auth/login?from=game";

        RestRequest request = new RestRequest(url, Method.POST);
        Debug.Log(url);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("Game-Client-Version", CommonSettings.VERSION.ToString());
        request.AddHeader("Game-Client-Language", Engine.Main.GetLanguageString());

        // gameusername is a random number from 1000 to 9999998 followed by "LOGINJWT", for example
        // "48213LOGINJWT".
        var authLoginRequest = new
        {
            username = goInputUsername.GetComponent<InputField>().text,
            password = goInputPassword.GetComponent<InputField>().text,
            gameusername = new System.Random().Next(1000, 9999999) + "LOGINJWT"
        };

        // The three fields are serialized to a JSON string, which becomes the raw request body.
        var encrypted_params = Newtonsoft.Json.JsonConvert.SerializeObject(authLoginRequest);
        request.AddBody(encrypted_params, "text/plain; charset=UTF-8");

        // Waits for the request to finish before reading the response and handing it to the
        // callback.
        yield return request.Request.Send();

        request.GetText<string>(callback);
    }

    void RequestAuthLoginCompleted(IRestResponse<string> response)
    {

        // A request error only logs the status and shows the login button again so the user can
        // retry.
        if (response.IsError)
        {
            Debug.LogError("Request error: " + response.StatusCode);
            goButtonLogin.SetActive(true);
            return;
        }

        Debug.Log("Completed");
        var result = JsonConvert.DeserializeObject<JsonResponse>(response.Content);
        // A status of "NOK" means the credentials were refused. The error goes to the message
        // channel and an alert, and the button comes back.
        if (result.status == "NOK") { 
            Debug.LogError("Wrong login information!");
            CanvasInterface.Instance.AddCanalMessage(Translate.Get("Error wrong login information! Try again!"), EnumCanalMessageType.ERROR);
            CanvasInterface.Instance.Alert(Translate.Get("Error wrong login information! Try again!"));
            goButtonLogin.SetActive(true);
            return;
        }

        var jwt = result.result.jwt;
        Engine.Main.jwt = jwt;
        CanvasInterface.Instance.AddCanalMessage(Translate.Get("Identifying..."), EnumCanalMessageType.SYSTEM);


        Engine.mustNotTryAutoLoginAnymore = true;
        Engine.Main.SendClass(new CTSLoginFromJWT {
            Jwt = jwt
        });
        // The wait of an earlier refused attempt is stopped, so only one poll runs.
        if (coroutineWaitingForLogin != null)
        {
            StopCoroutine(coroutineWaitingForLogin);
        }
        coroutineWaitingForLogin = StartCoroutine(IEWaitingForLogin());
        // This timer runs independently of the poll, so the button returns after five seconds even
        // if the server has not answered yet.
        StartCoroutine(AutoReactiveLoginButton());
    }

    IEnumerator AutoReactiveLoginButton()
    {
        yield return new WaitForSeconds(5);
        goButtonLogin.SetActive(true);
    }

    /// <summary>
    /// Polls at every physics step until the account no longer has the guest role. Only then is the
    /// button shown again and the panel hidden, so the panel stays open while the account remains a
    /// guest.
    /// </summary>
    IEnumerator IEWaitingForLogin() { 
        while(Engine.GetAccount().hasRole(EnumUserRole.GUEST)) { //Wait till login success from message!
            yield return new WaitForFixedUpdate();
        }
        goButtonLogin.SetActive(true);
        Hide();
    }
}

/// <summary>
/// Shape of the API reply: a status, which is "NOK" on refusal, and a result that holds the token.
/// </summary>
class JsonResponse {
    public string status;
    public JsonResponseResultAuthLogin result;

}

class JsonResponseResultAuthLogin {
    public string jwt;
}
