// Stand-in for the game download server (http://static.gamedownloads.example), which can't be had here.
// It serves its folder wwwroot/ as static files: download/Information.txt, download/GameList.json and the
// files that the list names, each ID being that file's length in bytes. ASP.NET Core's static-file
// middleware answers a Range request with 206 and the rest of the file, as resuming after a pause needs.
// Start it as the README says; the program itself is not changed for it.
var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
var app = builder.Build();
app.UseStaticFiles(new StaticFileOptions { ServeUnknownFileTypes = true });
app.Run();
