// Stand-in for the app's web back end (digi/*.php and the showcase list): answers by path whatever the host (requests come through http_proxy), keeps devices and purchases in data/state.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();

string baseDir = AppContext.BaseDirectory;
string dataDir = Environment.GetEnvironmentVariable("ELAB_SERVER_DATA");
if (string.IsNullOrEmpty(dataDir)) dataDir = Path.Combine(baseDir, "data");
string statePath = Path.Combine(dataDir, "state.json");
string showcaseDir = Path.Combine(baseDir, "showcase");
var json = new JsonSerializerOptions { IncludeFields = true };
var catalogue = JsonSerializer.Deserialize<List<Entry>>(File.ReadAllText(Path.Combine(baseDir, "catalogue.json")), json);
var state = File.Exists(statePath) ? JsonSerializer.Deserialize<State>(File.ReadAllText(statePath), json) : new State();

void Save()
{
	Directory.CreateDirectory(dataDir);
	File.WriteAllText(statePath, JsonSerializer.Serialize(state, json));
}

// The device's record, made with the next customer id when new (the lock on state is held).
Device Dev(string deviceId)
{
	if (!state.devices.TryGetValue(deviceId ?? "", out var d))
		state.devices[deviceId ?? ""] = d = new Device { id = state.next_id++ };
	return d;
}

// Reads the POST form (empty for other bodies) and logs one line: method, path, fields.
async Task<IFormCollection> Form(HttpContext c)
{
	var f = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : FormCollection.Empty;
	Console.WriteLine($"{c.Request.Method} {c.Request.Path} {string.Join(" ", f.Select(kv => kv.Key + "=" + kv.Value))}".TrimEnd());
	return f;
}

app.MapPost("/digi/get_credentials.php", async (HttpContext c) =>
{
	var f = await Form(c);
	lock (state)
	{
		var d = Dev(f["device_id"]);
		d.email = (string)f["email"] ?? d.email;
		d.app_name = (string)f["app_name"] ?? d.app_name;
		Save();
		return d.id.ToString();
	}
});

app.MapPost("/digi/edit_tokenid.php", async (HttpContext c) =>
{
	var f = await Form(c);
	lock (state)
	{
		Dev(f["device_id"]).token_id = f["token_id"];
		Save();
	}
	return "1";
});

app.MapPost("/digi/digiapp_act_n.php", async (HttpContext c) =>
{
	var f = await Form(c);
	lock (state)
	{
		state.purchases.Add(new Purchase { digi_id = f["digi_id"], product_type = f["product_type"], amount = f["amount"], currency_code = f["currency_code"], order_id = f["order_id"], purchase_time = f["purchase_time"] });
		Save();
	}
	return "1";
});

app.MapPost("/digi/getdata.php", async (HttpContext c) =>
{
	var f = await Form(c);
	string asset = f["asset_id"], digi = f["digi_id"];
	var e = catalogue.FirstOrDefault(x => x.asset_id == asset);
	if (e == null)
		return Results.Json(new { model_id = 0, model_name = "", title = "", description = "", url = "Model not found: " + asset, is_animated = false, is_purchased = false });
	// Rule: any purchase reported for this digi_id unlocks its models. The app reports the store's
	// productId ("Full Access", the entry's description) but asks with its SKU ("full_access_heart",
	// the entry's product_type); both name the app's one full-access product.
	bool bought;
	lock (state) bought = state.purchases.Any(p => p.digi_id == digi);
	return Results.Json(new { e.model_id, e.model_name, e.title, e.description, e.url, e.is_animated, is_purchased = bought });
});

app.MapGet("/showcase/get_showcase.php", async (HttpContext c) =>
{
	await Form(c);
	var files = Directory.GetFiles(showcaseDir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal);
	return Results.Json(new { data = files.Select(n => new { imagepath = "http://api.elab.example/showcase/images/" + n, userid = Path.GetFileNameWithoutExtension(n) }) });
});

app.MapGet("/showcase/images/{file}", async (HttpContext c, string file) =>
{
	await Form(c);
	string path = Path.Combine(showcaseDir, Path.GetFileName(file));
	return File.Exists(path) ? Results.File(path, file.EndsWith(".png") ? "image/png" : "image/jpeg") : Results.NotFound();
});

app.MapFallback("{*path}", async (HttpContext c) =>
{
	await Form(c);
	return Results.NotFound();
});

app.Run();

class Entry
{
	public string asset_id, model_name, title, description, url, product_type;
	public int model_id;
	public bool is_animated;
}

class Device
{
	public int id;
	public string email, app_name, token_id;
}

class Purchase
{
	public string digi_id, product_type, amount, currency_code, order_id, purchase_time;
}

class State
{
	public int next_id = 1001;
	public Dictionary<string, Device> devices = new Dictionary<string, Device>();
	public List<Purchase> purchases = new List<Purchase>();
}
