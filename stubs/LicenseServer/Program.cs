/*
 * Stand-in for the licence server, for local runs only: it ALWAYS refuses. POST /activate answers
 * 200 with {"success":false,"result":"InvalidEmailOrProductKey"}, the form the TextExp licence
 * client reads; POST /deactivate and POST /remove answer 403. It listens on http://localhost:5080,
 * the address in the client's UrlLicenseServer resource, unless --urls says otherwise.
 */
var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
{
    builder.WebHost.UseUrls("http://localhost:5080");
}
var app = builder.Build();

app.MapPost("/activate", () => Results.Json(new
{
    success = false,
    result = "InvalidEmailOrProductKey"
}));

app.MapPost("/deactivate", () => Results.StatusCode(StatusCodes.Status403Forbidden));

app.MapPost("/remove", () => Results.StatusCode(StatusCodes.Status403Forbidden));

app.Run();
