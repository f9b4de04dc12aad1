/*
 * Registers the ABP module tree and runs its start-up, which creates the schema. Then it serves
 * controllers behind authentication and authorization.
 */
using Zalvotia.Ics.MixingPile;

var builder = WebApplication.CreateBuilder(args);
var abpApplication = await builder.Services.AddApplicationAsync<MixingPileHttpApiHostModule>();
var app = builder.Build();
await abpApplication.InitializeAsync(app.Services);
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
await app.RunAsync();
