// Runs each job through the site that `./run test` serves on $SITE, with the fresh database $DB.
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each test, so each test starts with its own client, an empty
/// cookie container and no login.
/// </summary>
public class SiteTests
{
    /// <summary>
    /// Redirects are not followed, so tests can read a redirect's Location header; the cookie
    /// container keeps the session cookie, so after Login the following requests run as that user.
    /// </summary>
    readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false })
    {
        // Relative paths such as "Home/Verify" resolve against this address, so if SITE has a path
        // it needs a trailing slash to be kept.
        BaseAddress = new Uri(Environment.GetEnvironmentVariable("SITE"))
    };

    HttpResponseMessage Get(string path) => client.GetAsync(path).Result;
    /// <summary>
    /// The status code is not checked, so an error page comes back as text like any other page.
    /// </summary>
    string Page(string path) => Get(path).Content.ReadAsStringAsync().Result;

    /// <summary>
    /// Fields come as name, value pairs: ("Email", "a", "Password", "b") gives 4/2 = 2 entries,
    /// Email=a and Password=b; an odd trailing name is dropped, and a repeated name makes
    /// ToDictionary throw.
    /// </summary>
    HttpResponseMessage Post(string path, params string[] fields) =>
        client.PostAsync(path, new FormUrlEncodedContent(Enumerable.Range(0, fields.Length / 2)
            .ToDictionary(i => fields[2 * i], i => fields[2 * i + 1]))).Result;

    // Posts a form of the page at path, with the anti-forgery token the page gave.
    HttpResponseMessage PostForm(string path, params string[] fields)
    {
        // Reads the form page first and takes the token from its hidden input; the pattern depends
        // on the name, type, value attribute order.
        var token = Regex.Match(Page(path), "__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)").Groups[1].Value;
        // The token pair goes after the caller's fields, so a caller field with the same name
        // would make Post throw.
        return Post(path, fields.Concat(new[] { "__RequestVerificationToken", token }).ToArray());
    }

    // Runs a query on the test database with values @0, @1, ... and gives the first column of its first row.
    static string Sql(string query, params object[] values)
    {
        using (var db = new SQLiteConnection("Data Source=" + Environment.GetEnvironmentVariable("DB")))
        using (var command = new SQLiteCommand(query, db))
        {
            db.Open();
            // Values bind by position: values[0] fills @0, values[1] fills @1.
            for (var i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@" + i, values[i]);
            // With no rows ExecuteScalar gives null, which Convert.ToString turns into an empty
            // string; a COUNT(*) of one comes back as "1".
            return Convert.ToString(command.ExecuteScalar());
        }
    }

    /// <summary>
    /// Throws when the response has no Location header, so it also checks that a redirect happened;
    /// OriginalString keeps a relative "/" as sent.
    /// </summary>
    static string Location(HttpResponseMessage response) => response.Headers.Location.OriginalString;
    /// <summary>
    /// The tests expect a redirect on success and a 404 on a wrong password.
    /// </summary>
    HttpResponseMessage Login(string email, string password) => Post("Home/Verify", "Email", email, "Password", password);
    /// <summary>
    /// Every other search field is sent empty, and name goes in unencoded, so callers write spaces
    /// as '+'.
    /// </summary>
    string Search(string name) => Page("Home/Search?g_id=&rating=&min_price=&max_price=&platform=&name=" + name);

    /// <summary>
    /// Sends the password "pw" and a profile file of size bytes under the file name picture, so
    /// tests can check which extensions are accepted.
    /// </summary>
    HttpResponseMessage Register(string email, string picture, int size) =>
        client.PostAsync("Home/Register_User", new MultipartFormDataContent { { new StringContent(email), "Email" },
            { new StringContent("pw"), "Password" }, { new ByteArrayContent(new byte[size]), "profile", picture } }).Result;

    /// <summary>
    /// Registers a user with a random, unique address and the password "secret" through a plain
    /// form post with no file; the response is not checked.
    /// </summary>
    string NewUser()
    {
        var email = Guid.NewGuid().ToString("N") + "@example.com";
        Post("Home/Register_User", "Email", email, "Password", "secret");
        return email;
    }

    /// <summary>
    /// Leaves the client logged in as Admin, and reads the new game's id back by name, so each name
    /// used should be unique.
    /// </summary>
    string AddGame(string name)
    {
        Login("Admin", "Admin");
        // Developer 2 must already exist in the database the run starts with.
        PostForm("Admin/Create", "Game_Name", name, "Rating", "4", "Price", "30", "PlatForm", "PC", "Developer_Id", "2");
        return Sql("SELECT Game_Id FROM Games WHERE Game_Name = @0", name);
    }

    [Fact]
    public void HomePageHasLoginRegisterAboutAndSearch()
    {
        // The empty path requests the site root.
        var page = Page("");
        Assert.Contains("action=\"/Home/Verify\" method=\"post\"", page);
        Assert.Contains("name=\"Password\" type=\"password\"", page);
        Assert.Contains("href=\"/Home/Register\"", page);
        Assert.Contains("action=\"/Home/Search\" method=\"get\"", page);
        foreach (var field in new[] { "name", "g_id", "rating", "min_price", "max_price", "platform" })
            Assert.Contains("name=\"" + field + "\"", page);
        Assert.Contains("search them", Page("Home/About"));
    }

    [Fact]
    public void AdminLogsInAndWrongPasswordIsNotFound()
    {
        // A wrong password gives 404 rather than a redirect back to a form.
        Assert.Equal(HttpStatusCode.NotFound, Login("Admin", "wrong").StatusCode);
        Assert.EndsWith("/Admin/Index", Location(Login("Admin", "Admin")));
    }

    [Fact]
    public void RegisteredUserLogsInWithANewCartAndLogsOut()
    {
        Assert.Contains("multipart/form-data", Page("Home/Register"));
        var email = Guid.NewGuid().ToString("N") + "@example.com";
        // A successful registration redirects to the site root.
        Assert.Equal("/", Location(Register(email, "face.png", 3)));
        Assert.Equal("/", Location(Register("2" + email, "face.png", 1)));
        // Profile_Pic holds the saved file's path; its 3-byte length shows the upload was stored
        // whole.
        Assert.Equal(3, new FileInfo(Sql("SELECT Profile_Pic FROM SiteUsers WHERE Email = @0", email)).Length);
        // A .txt picture and an empty email and password are each refused with 404.
        Assert.Equal(HttpStatusCode.NotFound, Register("3" + email, "notes.txt", 1).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, Post("Home/Register_User", "Email", "", "Password", "").StatusCode);

        // Before login the user page falls back to the home page and its login form.
        Assert.Contains("Log in", Page("User/Index"));
        Assert.EndsWith("/User/Index", Location(Login(email, "pw")));
        // The login must have created exactly one cart row for this user.
        Assert.Equal("1", Sql("SELECT COUNT(*) FROM Carts JOIN SiteUsers USING (User_Id) WHERE Email = @0", email));
        var start = Page("User/Index");
        Assert.Contains("Welcome, " + email, start);
        Assert.Contains("href=\"/Admin/Logout\"", start);
        Assert.Contains("action=\"/Home/Search\"", start);

        // A plain user also logs out through the Admin controller.
        Get("Admin/Logout");
        Assert.Contains("Log in", Page("User/Index"));
    }

    [Fact]
    public void CheckEmailTellsWhetherTheEmailIsFree()
    {
        // The answer is bare text: false for a taken address, true for a free one.
        Assert.Equal("false", Page("Home/CheckEmail?email=" + NewUser()));
        Assert.Equal("true", Page("Home/CheckEmail?email=nobody@example.com"));
    }

    [Fact]
    public void SearchFindsGamesAndSaysWhenNothingMatched()
    {
        // Inserts straight into the database, skipping the admin form.
        Sql("INSERT INTO Games (Game_Name, Developer_Id, Rating, Price, PlatForm) VALUES (@0, 2, 4, 30, 'PC')", "Search Quest");
        // Result rows list the name, developer name, rating, price and platform in that order.
        Assert.Contains("<td>Search Quest</td><td>Red Kite Games</td><td>4</td><td>30</td><td>PC</td>", Search("Search+Quest"));
        Assert.Contains("No game matched", Search(""));
        // A rating of "ten" and a maximum price below the game's 30 must still not filter the game
        // out.
        Assert.Contains("Search Quest", Page("Home/Search?g_id=&rating=ten&min_price=&max_price=19.99&platform=&name=Search+Quest"));
        // SearchResult returns its matches as JSON.
        Assert.Contains("\"Game_Name\":\"Search Quest\"", Page("Home/SearchResult?name=Search+Quest"));
    }

    [Fact]
    public void ErrorPageIsShownWhenAnActionFails()
    {
        // With no login and no anti-forgery token, the action must fail with 500 and the error
        // page.
        var response = Post("Admin/Create", "Game_Name", "No Token");
        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        Assert.Contains("an error occurred", response.Content.ReadAsStringAsync().Result);
    }

    [Fact]
    public void AdminAddsAGameAndAnInvalidRatingShowsTheFormAgain()
    {
        var id = AddGame("Listed Game");
        Assert.Contains("<option value=\"3\">Harbour Bay Interactive</option>", Page("Admin/Create"));
        // A non-numeric rating fails model binding, so the form comes back with a message and no
        // redirect.
        var again = PostForm("Admin/Create", "Game_Name", "Bad", "Rating", "ten", "Price", "1", "PlatForm", "PC", "Developer_Id", "1");
        // The page HTML-encodes the apostrophes as &#39;.
        Assert.Contains("The value &#39;ten&#39; is not valid for Rating.", again.Content.ReadAsStringAsync().Result);

        var list = Page("Admin/Index");
        Assert.Contains("<td>Listed Game</td><td>Red Kite Games</td>", list);
        Assert.Contains("href=\"/Admin/Details/" + id + "\"", list);
        Assert.Contains("href=\"/Admin/Create\"", list);
    }

    [Fact]
    public void AdminSeesEditsAndDeletesAGame()
    {
        var id = AddGame("Old Name");
        Assert.Contains("<td>Old Name</td><td>Red Kite Games</td>", Page("Admin/Details/" + id));
        // An id with no game gives 404.
        Assert.Equal(HttpStatusCode.NotFound, Get("Admin/Details/99999").StatusCode);

        Assert.Contains("value=\"Old Name\"", Page("Admin/Edit/" + id));
        PostForm("Admin/Edit/" + id, "Game_Id", id, "Game_Name", "New Name", "Rating", "2", "Price", "9", "PlatForm", "Xbox", "Developer_Id", "3");
        // SQLite's || joins the columns into one string, so a single scalar checks all five
        // values.
        Assert.Equal("New Name|2|9|Xbox|3", Sql("SELECT Game_Name || '|' || Rating || '|' || Price || '|' || PlatForm || '|' || Developer_Id FROM Games WHERE Game_Id = @0", id));

        // The delete form sends only the token and redirects to /Admin.
        Assert.EndsWith("/Admin", Location(PostForm("Admin/Delete/" + id)));
        Assert.DoesNotContain("New Name", Page("Admin/Index"));
    }

    [Fact]
    public void AdminPagesShowTheHomePageToOthersAndAfterLogout()
    {
        // An anonymous visitor is shown the home page instead of the admin list, and so is a plain
        // user below.
        Assert.Contains("Log in", Page("Admin/Index"));
        Login(NewUser(), "secret");
        Assert.Contains("Log in", Page("Admin/Create"));
        Login("Admin", "Admin");
        // Logout redirects to Home/Index, and afterwards the admin pages are closed again.
        Assert.EndsWith("/Home/Index", Location(Get("Admin/Logout")));
        Assert.Contains("Log in", Page("Admin/Index"));
    }
}
