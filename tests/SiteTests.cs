// Runs each job through the site that `./run test` serves on $SITE, with the fresh database $DB.
using System;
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

    static string Location(HttpResponseMessage response) => response.Headers.Location.OriginalString;
    HttpResponseMessage Login(string email, string password) => Post("Home/Verify", "Email", email, "Password", password);

    [Fact]
    public void HomePageHasTheLoginForm()
    {
        var page = Page("");
        Assert.Contains("action=\"/Home/Verify\" method=\"post\"", page);
        Assert.Contains("name=\"Password\" type=\"password\"", page);
    }

    [Fact]
    public void AdminLogsInAndWrongPasswordIsNotFound()
    {
        Assert.Equal(HttpStatusCode.NotFound, Login("Admin", "wrong").StatusCode);
        Assert.EndsWith("/Admin/Index", Location(Login("Admin", "Admin")));
    }
}
