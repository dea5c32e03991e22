/*
 * Tests the account screens' components (Login, Register, PasswordRecovery, PasswordReset and
 * Settings) end to end against GSBackend, which the constructor resets with no data file before
 * each test. Each test builds the canvas scene, creates the component it needs with its UI fields
 * already filled in, drives it the way a player would, and then checks three things: the pop-up
 * text, which panel is left active, and what DataController saved. Accounts are set up, and
 * sign-ins are checked afterwards, with GameSparks requests sent directly, so those steps do not
 * depend on the screens under test. PlayerHost.RunUntil steps the player until a condition holds,
 * and every wait is asserted so a hang fails the test.
 */
using Facebook.Unity;
using GameSparks.Api.Requests;
using GameSparks.Core;
using GameSparks.Platforms;
using GameSparksModules;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// PlayerTest supplies Spawn, Set and the per-test data folder; this class keeps the scene objects
/// that the assertions read.
/// </summary>
public class AccountTests : PlayerTest
{
    GameObject blur, circle, popUp;
    GameObject[] panels;
    Text popUpText;

    public AccountTests()
    {
        GSBackend.DataFilePath = null;
        GSBackend.Reset();
        BuildScene();
    }

    // The account scene: the canvas with its panels in UI_Element order, the loading screen and the pop-up (a button with
    // an image, hidden when it wakes), and the GameSparks platform object.
    void BuildScene()
    {
        blur = new GameObject("BackgroundBlur");
        circle = new GameObject("LoadingCircle");
        // The array order has to follow the UI_Element values, because ClosePopUp compares each
        // panel's index with (int)expectedPanel.
        panels = new[] { new GameObject("LoginPanel"), new GameObject("PasswordResetPanel"), new GameObject("RegisterPanel") };
        Spawn<UIController>("Canvas", ui => { ui.BackgroundBlur = blur; ui.LoadingCircle = circle; Set(ui, "panels", panels); });
        popUpText = new GameObject("PopUpText").AddComponent<Text>();
        // The pop-up is kept inactive while its components are added, so PopUpMessage does not
        // wake until its text field has been set.
        popUp = new GameObject("PopUp");
        popUp.SetActive(false);
        popUp.AddComponent<Image>();
        popUp.AddComponent<Button>();
        Set(popUp.AddComponent<PopUpMessage>(), "text", popUpText);
        // Activating the object wakes PopUpMessage, which hides the pop-up again; every test
        // therefore starts with no pop-up showing.
        popUp.SetActive(true);
        new GameObject("GameSparks").AddComponent<DefaultPlatform>();
        // The scene is only ready once GameSparks is available; without this wait, the first
        // request of a test could be sent before there is a connection.
        Assert.True(PlayerHost.RunUntil(() => GS.Available));
    }

    protected static InputField Field(string text = "")
    {
        var field = new GameObject("InputField").AddComponent<InputField>();
        field.text = text;
        return field;
    }

    /// <summary>
    /// Buttons start non-interactable by default, so a test can see whether the component under
    /// test turns them on.
    /// </summary>
    protected static Button Button(bool interactable = false)
    {
        var button = new GameObject("Button").AddComponent<Button>();
        button.interactable = interactable;
        return button;
    }

    string AwaitPopUp()
    {
        // The pop-up appearing marks the end of a server round trip, and by that point the loading
        // circle must have been hidden.
        Assert.True(PlayerHost.RunUntil(() => popUp.activeSelf), "a pop-up shows the answer");
        Assert.False(circle.activeSelf);
        return popUpText.text;
    }

    void ClosePopUp(UI_Element expectedPanel)
    {
        // The click is simulated with null event data; closing the pop-up has to hide the blur and
        // leave exactly one panel active, the expected one.
        popUp.GetComponent<Button>().OnPointerClick(null);
        Assert.False(popUp.activeSelf);
        Assert.False(blur.activeSelf);
        for (int i = 0; i < panels.Length; i++) Assert.Equal(i == (int)expectedPanel, panels[i].activeSelf);
    }

    protected static void CreateAccount(string user, string password, string email = null)
    {
        // Registers through the GameSparks API rather than the Register screen; the user name is
        // also used as the display name.
        var request = new RegistrationRequest().SetUserName(user).SetDisplayName(user).SetPassword(password);
        // The optional email goes into the request's script data under "email"; that is where the
        // duplicate-email check in the register test finds Bob's address.
        if (email != null) request.SetScriptData(new GSRequestData().AddString("email", email));
        bool done = false;
        // The callback fires on any response, errors included, so this helper only waits for the
        // server and does not prove the account was created.
        request.Send(r => done = true);
        Assert.True(PlayerHost.RunUntil(() => done));
    }

    protected static bool SignsIn(string user, string password)
    {
        bool? ok = null;
        // ok stays null until the response arrives, then becomes true only when there were no
        // errors; this authenticates as that user and replaces the current GameSparks session.
        new AuthenticationRequest().SetUserName(user).SetPassword(password).Send(r => ok = !r.HasErrors);
        Assert.True(PlayerHost.RunUntil(() => ok.HasValue));
        return ok.Value;
    }

    Login MakeLogin(out InputField user, out InputField password, out Toggle remember)
    {
        InputField u = Field(), p = Field();
        Toggle r = new GameObject("Remember").AddComponent<Toggle>();
        (user, password, remember) = (u, p, r);
        return Spawn<Login>("Login", l =>
        {
            Set(l, "userName", u); Set(l, "password", p); Set(l, "rememberAccount", r);
            Set(l, "imageProfilePicture", new GameObject("Picture").AddComponent<Image>());
        });
    }

    [Fact]
    public void LogInWithUserNameAndPasswordAndTheRememberedAccountFillsTheScreenNextStart()
    {
        CreateAccount("Alice", "secret");
        Login login = MakeLogin(out InputField user, out InputField password, out Toggle remember);
        Assert.Equal("", user.text);
        user.text = "Alice"; password.text = "secret"; remember.isOn = true;
        // RememberAccount is called while the toggle is on and the fields hold Alice's details, so
        // those details are what it stores for the next start.
        login.RememberAccount();
        login.UserLogin();
        Assert.True(circle.activeSelf && blur.activeSelf, "the loading screen covers the panel");
        // Success shows no pop-up, so the only sign that sign-in finished is the loading circle
        // hiding; the blur and pop-up are checked once it has gone.
        Assert.True(PlayerHost.RunUntil(() => !circle.activeSelf));
        Assert.False(blur.activeSelf);
        Assert.False(popUp.activeSelf);

        // Resetting the player and rebuilding the scene simulates a restart; the new Login must
        // refill all three fields from what was remembered.
        PlayerHost.Reset();
        BuildScene();
        MakeLogin(out user, out password, out remember);
        Assert.Equal(("Alice", "secret", true), (user.text, password.text, remember.isOn));
    }

    [Fact]
    public void LogInWithAWrongPasswordShowsTheErrorAndReturnsToTheLoginPanel()
    {
        CreateAccount("Alice", "secret");
        Login login = MakeLogin(out InputField user, out InputField password, out _);
        user.text = "Alice"; password.text = "wrong";
        login.UserLogin();

        Assert.Equal("The username or password you entered is incorrect.", AwaitPopUp());
        Assert.Equal(Color.red, popUp.GetComponent<Image>().color);
        // A failed sign-in must leave the stored user name empty and must not keep the typed one.
        Assert.Equal("", DataController.UserDetails.userName);
        ClosePopUp(UI_Element.Login);
    }

    [Fact]
    public void GuestLogInKeepsOneGuestAccountOnTheDeviceAndCanBeRemembered()
    {
        Login login = MakeLogin(out _, out _, out Toggle remember);
        login.GuestLogin();
        Assert.True(PlayerHost.RunUntil(() => !circle.activeSelf));
        Assert.False(popUp.activeSelf);
        string guest = GS.Instance.UserId;
        Assert.NotNull(guest);
        Assert.True(DataController.UserDetails.isGuest);

        // A second guest sign-in on the same device must reuse the first guest account, with the
        // same UserId, instead of creating another one.
        login.GuestLogin();
        Assert.True(PlayerHost.RunUntil(() => !circle.activeSelf));
        Assert.False(popUp.activeSelf);
        Assert.Equal(guest, GS.Instance.UserId);

        remember.isOn = true;
        login.RememberAccount();
        PlayerHost.Reset();
        BuildScene();
        login = MakeLogin(out InputField user, out _, out _);
        // A remembered guest account fills the user name field with the device's unique
        // identifier, and a normal UserLogin with it signs back in as the same guest.
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, user.text);
        login.UserLogin();
        Assert.True(PlayerHost.RunUntil(() => !circle.activeSelf));
        Assert.Equal(guest, GS.Instance.UserId);
    }

    [Fact]
    public void FacebookLogInConnectsTheFacebookAccountToGameSparks()
    {
        Login login = MakeLogin(out _, out _, out _);
        Assert.False(GS.Authenticated);
        login.FacebookLogin();

        // FB.IsLoggedIn is already true straight after the call; the GameSparks link is
        // asynchronous, so the test waits for GS.Authenticated.
        Assert.True(FB.IsLoggedIn);
        Assert.True(PlayerHost.RunUntil(() => GS.Authenticated));
        // One extra frame gives the screen time to react to authentication before the pop-up and
        // loading circle are checked.
        PlayerHost.Frame();
        Assert.False(popUp.activeSelf);
        Assert.False(circle.activeSelf);
    }

    Register MakeRegister(out InputField user, out InputField password, out InputField repeat, out InputField email,
        out Button button, out GameObject responseButton, out GameObject mustMatch)
    {
        InputField u = Field(), p = Field(), r = Field(), e = Field();
        Button b = Button();
        GameObject rb = new GameObject("RegistrationResponseButton"), mm = new GameObject("MustMatchPreviousPassword");
        // Both objects start inactive so the test can see whether the component activates them.
        rb.SetActive(false); mm.SetActive(false);
        (user, password, repeat, email, button, responseButton, mustMatch) = (u, p, r, e, b, rb, mm);
        return Spawn<Register>("Register", reg =>
        {
            Set(reg, "UserName", u); Set(reg, "Password", p); Set(reg, "RepeatPassword", r); Set(reg, "Email", e);
            Set(reg, "RegisterButton", b); Set(reg, "RegistrationResponseButton", rb); Set(reg, "MustMatchPreviousPassword", mm);
        });
    }

    [Fact]
    public void RegisterAnAccountSavesItAndLeadsToTheLoginPanel()
    {
        Register register = MakeRegister(out InputField user, out InputField password, out InputField repeat, out InputField email,
            out Button button, out GameObject responseButton, out _);
        user.text = "Bob"; password.text = "pw1"; repeat.text = "pw1"; email.text = "bob@example.com";
        // Email validation and the register button check are separate steps, and the button only
        // becomes interactable after both have run on a complete, matching form.
        register.CheckValidEmail();
        register.EnableRegisterButton();
        Assert.True(button.interactable);

        register.UserRegistration();
        Assert.Equal("Registration successful. Please check your email.", AwaitPopUp());
        Assert.True(responseButton.activeSelf);
        UserDetails saved = DataController.UserDetails;
        // The newly registered account is saved on the device as a non-guest, with the password in
        // plain form as typed.
        Assert.Equal(("Bob", "pw1", "bob@example.com", false), (saved.userName, saved.password, saved.email, saved.isGuest));
        ClosePopUp(UI_Element.Login);
        Assert.True(SignsIn("Bob", "pw1"));
    }

    [Fact]
    public void RegisterChecksTheFormAndReportsATakenUserNameOrEmail()
    {
        CreateAccount("Bob", "pw1", "bob@example.com");
        Register register = MakeRegister(out InputField user, out InputField password, out InputField repeat, out InputField email,
            out Button button, out _, out GameObject mustMatch);
        // The passwords "a" and "b" differ, so the button stays off and the must-match hint
        // appears; once they both read "a" the button is on and the hint is gone.
        user.text = "Carol"; password.text = "a"; repeat.text = "b";
        register.EnableRegisterButton();
        Assert.False(button.interactable);
        Assert.True(mustMatch.activeSelf);
        repeat.text = "a";
        register.EnableRegisterButton();
        Assert.True(button.interactable);
        Assert.False(mustMatch.activeSelf);
        // An empty user name disables the button again even though the passwords match.
        user.text = "";
        register.EnableRegisterButton();
        Assert.False(button.interactable);
        // "carol@" is rejected as an email, and CheckValidEmail clears the field rather than keep
        // it.
        email.text = "carol@";
        register.CheckValidEmail();
        Assert.Equal("", email.text);

        // "bob" in lower case still collides with "Bob", so taken names are matched without regard
        // to case, and the Register panel stays open for a retry.
        user.text = "bob";
        register.UserRegistration();
        Assert.Equal("The user name is already taken!", AwaitPopUp());
        ClosePopUp(UI_Element.Register);

        // A taken email in different case still creates the account, but the message differs and
        // the flow moves on to the Login panel; Carol can then sign in with "a".
        user.text = "Carol"; email.text = "BOB@example.com";
        register.UserRegistration();
        Assert.Equal("Registration successful, but the email is already taken.", AwaitPopUp());
        ClosePopUp(UI_Element.Login);
        Assert.True(SignsIn("Carol", "a"));
    }

    PasswordRecovery MakeRecovery(out InputField email, out Button button)
    {
        InputField e = Field();
        Button b = Button();
        (email, button) = (e, b);
        return Spawn<PasswordRecovery>("PasswordRecovery", p => { Set(p, "email", e); Set(p, "RecoveryButton", b); });
    }

    PasswordReset MakeReset(out InputField token, out InputField newPassword, out Button button)
    {
        InputField t = Field(), n = Field();
        // This button starts interactable, the opposite of the other helpers, so the test can see
        // PasswordReset turning it off while its fields are empty.
        Button b = Button(true);
        (token, newPassword, button) = (t, n, b);
        return Spawn<PasswordReset>("PasswordReset", p => { Set(p, "token", t); Set(p, "newPassword", n); Set(p, "resetButton", b); });
    }

    [Fact]
    public void RecoverThePasswordByEmailThenResetItWithTheMailedToken()
    {
        CreateAccount("Bob", "old", "bob@example.com");
        // Saving Bob's details on the device is what makes PasswordRecovery prefill the email and
        // enable the button when it wakes.
        DataController.SaveUserDetails("Bob", "Bob", "old", false, "bob@example.com");
        PasswordRecovery recovery = MakeRecovery(out InputField email, out Button recover);
        Assert.Equal("bob@example.com", email.text);
        Assert.True(recover.interactable);
        recovery.RecoverPassword();
        Assert.Equal("We send you a recovery email.", AwaitPopUp());
        // After a recovery request, closing the pop-up leads to the PasswordReset panel rather
        // than the Login panel.
        ClosePopUp(UI_Element.PasswordReset);

        PasswordReset reset = MakeReset(out InputField token, out InputField newPassword, out Button resetButton);
        Assert.False(resetButton.interactable);
        // The backend hands the test the token it issued for that email, which stands in for
        // reading the mailed message.
        token.text = GSBackend.GetPasswordResetToken("bob@example.com");
        newPassword.text = "new";
        reset.CheckValidInput();
        Assert.True(resetButton.interactable);
        reset.ResetPassword();
        Assert.Equal("Successful password reset.", AwaitPopUp());
        // A successful reset updates the password both on the device and on the server; the old
        // password no longer signs in.
        Assert.Equal("new", DataController.UserDetails.password);
        ClosePopUp(UI_Element.Login);
        Assert.True(SignsIn("Bob", "new"));
        Assert.False(SignsIn("Bob", "old"));
    }

    [Fact]
    public void PasswordRecoveryRejectsAnInvalidOrUnknownEmail()
    {
        CreateAccount("Bob", "old", "bob@example.com");
        PasswordRecovery recovery = MakeRecovery(out InputField email, out Button recover);
        // No saved details means the email field starts empty and the recover button stays off.
        Assert.False(recover.interactable);
        email.text = "bob@";
        recovery.CheckValidEmail();
        Assert.Equal("", email.text);
        Assert.False(recover.interactable);

        // A well-formed address is enough to enable the button; whether the account exists is only
        // checked by the server after RecoverPassword.
        email.text = "nobody@example.com";
        recovery.CheckValidEmail();
        Assert.True(recover.interactable);
        recovery.RecoverPassword();
        Assert.Equal("Can not recognize email.", AwaitPopUp());
        ClosePopUp(UI_Element.Login);
        // An unknown email must not lead to a token being issued for any existing account.
        Assert.Null(GSBackend.GetPasswordResetToken("bob@example.com"));
    }

    [Fact]
    public void PasswordResetNeedsBothFieldsAndAValidToken()
    {
        CreateAccount("Bob", "old", "bob@example.com");
        DataController.SaveUserDetails("Bob", "Bob", "old", false, "bob@example.com");
        PasswordReset reset = MakeReset(out InputField token, out InputField newPassword, out Button resetButton);
        newPassword.text = "new";
        // The token field is still empty, so the button stays off even though a new password is
        // filled in.
        reset.CheckValidInput();
        Assert.False(resetButton.interactable);

        // ResetPassword is called directly even with the button disabled, to check that the server
        // still refuses a bad token; the password stays "old" in both places.
        token.text = "WRONG";
        reset.ResetPassword();
        Assert.Equal("Please enter a valid token.", AwaitPopUp());
        ClosePopUp(UI_Element.Login);
        Assert.Equal("old", DataController.UserDetails.password);
        Assert.True(SignsIn("Bob", "old"));
    }

    GameSparksModules.Settings MakeSettings(out InputField displayName, out InputField user, out InputField email,
        out InputField password, out InputField newPassword, out Button button)
    {
        InputField d = Field(), u = Field(), e = Field(), p = Field(), n = Field();
        Button b = Button();
        (displayName, user, email, password, newPassword, button) = (d, u, e, p, n, b);
        return Spawn<GameSparksModules.Settings>("Settings", s =>
        {
            Set(s, "displayName", d); Set(s, "userName", u); Set(s, "email", e); Set(s, "password", p); Set(s, "newPassword", n);
            Set(s, "language", new GameObject("Language").AddComponent<Dropdown>()); Set(s, "changeUserDetailsButton", b);
        });
    }

    [Fact]
    public void ChangeAccountDetailsOnTheServerAndOnTheDevice()
    {
        CreateAccount("Bob", "old", "bob@example.com");
        DataController.SaveUserDetails("Bob", "Bob", "old", false, "bob@example.com");
        GameSparksModules.Settings settings = MakeSettings(out InputField displayName, out InputField user, out InputField email,
            out InputField password, out InputField newPassword, out Button button);
        // Settings prefills display name, user name and email from the saved details when it
        // wakes.
        Assert.Equal(("Bob", "Bob", "bob@example.com"), (displayName.text, user.text, email.text));

        displayName.text = "Bobby"; user.text = "Robert"; email.text = "rob@example.com";
        password.text = "old"; newPassword.text = "new";
        // The current password is in the password field and the new one in newPassword;
        // CheckValidInput enables the button once they are set.
        settings.CheckValidInput();
        Assert.True(button.interactable);
        settings.ChangeUserDetails();
        Assert.Equal("Success.", AwaitPopUp());
        ClosePopUp(UI_Element.Login);

        UserDetails saved = DataController.UserDetails;
        // All four changed values are written back to the device, and on the server only the new
        // name and password sign in.
        Assert.Equal(("Bobby", "Robert", "rob@example.com", "new"), (saved.displayName, saved.userName, saved.email, saved.password));
        Assert.True(SignsIn("Robert", "new"));
        Assert.False(SignsIn("Bob", "old"));
    }

    [Fact]
    public void ChangeAccountDetailsNeedsTheCurrentPasswordAndAFreeUserName()
    {
        CreateAccount("Alice", "a");
        CreateAccount("Bob", "old");
        DataController.SaveUserDetails("Bob", "Bob", "old", false, "");
        GameSparksModules.Settings settings = MakeSettings(out InputField displayName, out InputField user, out _,
            out InputField password, out InputField newPassword, out Button button);
        displayName.text = "Bobby";
        // Changing only the display name, without the current password, leaves the button
        // disabled.
        settings.CheckValidInput();
        Assert.False(button.interactable);

        password.text = "wrong"; newPassword.text = "new";
        settings.ChangeUserDetails();
        Assert.Equal("The password you entered is incorrect.", AwaitPopUp());
        // A wrong current password clears the new password field, so the next attempt goes ahead
        // with an empty one.
        Assert.Equal("", newPassword.text);
        ClosePopUp(UI_Element.Login);

        password.text = "old"; user.text = "alice";
        settings.ChangeUserDetails();
        // "alice" collides with the existing "Alice" without regard to case, and nothing changes
        // on the device or on the server.
        Assert.Equal("The user name is already taken!", AwaitPopUp());
        ClosePopUp(UI_Element.Login);
        UserDetails saved = DataController.UserDetails;
        Assert.Equal(("Bob", "Bob", "old"), (saved.userName, saved.displayName, saved.password));
        Assert.True(SignsIn("Bob", "old"));
    }
}
