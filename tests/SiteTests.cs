// Runs each job through the site that `./run test` serves on $SITE, with the fresh database $DB.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

public class SiteTests
{
    readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false })
    {
        BaseAddress = new Uri(Environment.GetEnvironmentVariable("SITE"))
    };

    HttpResponseMessage Get(string path) => client.GetAsync(path).Result;
    string Page(string path) => Get(path).Content.ReadAsStringAsync().Result;

    HttpResponseMessage Post(string path, params string[] fields) =>
        client.PostAsync(path, new FormUrlEncodedContent(Enumerable.Range(0, fields.Length / 2)
            .ToDictionary(i => fields[2 * i], i => fields[2 * i + 1]))).Result;

    static string Sql(string query)
    {
        var sqlite = Process.Start(new ProcessStartInfo("sqlite3", Environment.GetEnvironmentVariable("DB") + " \"" + query + "\"")
            { RedirectStandardOutput = true, UseShellExecute = false });
        return sqlite.StandardOutput.ReadToEnd().Trim();
    }

    static string Location(HttpResponseMessage response) => response.Headers.Location.OriginalString;
    HttpResponseMessage Login(string email, string password) => Post("Home/Verify", "Email", email, "Password", password);
    string Search(string name) => Page("Home/Search?g_id=&rating=&min_price=&max_price=&platform=&name=" + name);

    string NewUser()
    {
        var email = Guid.NewGuid().ToString("N") + "@example.com";
        Post("Home/Register_User", "Email", email, "Password", "secret");
        return email;
    }

    [Fact]
    public void HomePageHasLoginRegisterAboutAndSearch()
    {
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
        Assert.Equal(HttpStatusCode.NotFound, Login("Admin", "wrong").StatusCode);
        Assert.EndsWith("/Admin/Index", Location(Login("Admin", "Admin")));
    }

    [Fact]
    public void RegisteredUserLogsInWithANewCartAndLogsOut()
    {
        Assert.Contains("multipart/form-data", Page("Home/Register"));
        var email = Guid.NewGuid().ToString("N") + "@example.com";
        var form = new MultipartFormDataContent { { new StringContent(email), "Email" }, { new StringContent("pw"), "Password" },
            { new ByteArrayContent(new byte[] { 1, 2, 3 }), "profile", email + ".png" } };
        Assert.Equal("/", Location(client.PostAsync("Home/Register_User", form).Result));
        Assert.Equal(3, new FileInfo(Sql("SELECT Profile_Pic FROM SiteUsers WHERE Email = '" + email + "'")).Length);

        Assert.Contains("Log in", Page("User/Index"));
        Assert.EndsWith("/User/Index", Location(Login(email, "pw")));
        Assert.Equal("1", Sql("SELECT COUNT(*) FROM Carts JOIN SiteUsers USING (User_Id) WHERE Email = '" + email + "'"));
        var start = Page("User/Index");
        Assert.Contains("Welcome, " + email, start);
        Assert.Contains("href=\"/Admin/Logout\"", start);
        Assert.Contains("action=\"/Home/Search\"", start);

        Get("Admin/Logout");
        Assert.Contains("Log in", Page("User/Index"));
    }

    [Fact]
    public void CheckEmailTellsWhetherTheEmailIsFree()
    {
        Assert.Equal("false", Page("Home/CheckEmail?email=" + NewUser()));
        Assert.Equal("true", Page("Home/CheckEmail?email=nobody@example.com"));
    }

    [Fact]
    public void SearchFindsGamesAndSaysWhenNothingMatched()
    {
        Sql("INSERT INTO Games (Game_Name, Developer_Id, Rating, Price, PlatForm) VALUES ('Search Quest', 2, 4, 30, 'PC')");
        Assert.Contains("<td>Search Quest</td><td>Red Kite Games</td><td>4</td><td>30</td><td>PC</td>", Search("Search+Quest"));
        Assert.Contains("No game matched", Search(""));
        Assert.Contains("\"Game_Name\":\"Search Quest\"", Page("Home/SearchResult?name=Search+Quest"));
    }

    [Fact]
    public void ErrorPageIsShownWhenAnActionFails()
    {
        var response = Get("Home/Search");
        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        Assert.Contains("an error occurred", response.Content.ReadAsStringAsync().Result);
    }
}
