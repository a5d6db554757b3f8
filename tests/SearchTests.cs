/*
 * Checks WebForm1's search by category and by name on map 6, and the showpath page that choosing a
 * place leads to. The map image that page serves is decoded with StbImageSharp to see the route
 * drawn in red over an otherwise unchanged picture.
 */
using System.Text.RegularExpressions;
using StbImageSharp;
using Xunit;

[Collection("sites")]
public class SearchTests
{
	readonly Sites sites;

	public SearchTests(Sites sites) => this.sites = sites;

	/// <summary>
	/// Takes the first cell of each table row, leaving out the first row matched, so only result
	/// names remain.
	/// </summary>
	static string[] Places(Browser b) => Regex.Matches(b.Html, "<tr>\\s*<td>([^<]*)</td>").Select(m => m.Groups[1].Value).Skip(1).ToArray();

	// Searches map 6 for name, then chooses that place with the position from, or with no position.
	Browser Choose(string name, string from)
	{
		var b = sites.OnMap(6, "WebForm1.aspx").Post(("txtPlace", name), ("cmdSearch", "Search"));
		// Finds the postback target of the link in the row whose cell holds the name; &#39; is the
		// encoded quote around the target.
		string target = Regex.Match(b.Html, "<td>" + name + "</td>.*?__doPostBack\\(&#39;([^&]*)&#39;").Groups[1].Value;
		// Posting that target selects the row. A ticked chkPositon with a ddPosition place asks
		// for a route from that place; without it the page stays on WebForm1.
		return b.Post(("chkPositon", from == null ? null : "on"), ("ddPosition", from), ("__EVENTTARGET", target));
	}

	static (byte r, byte g, byte b) Pixel(ImageResult image, int x, int y)
	{
		// RedGreenBlue decoding stores three bytes per pixel, row by row, so pixel (x, y) starts
		// at (y * width + x) * 3.
		int i = (y * image.Width + x) * 3;
		return (image.Data[i], image.Data[i + 1], image.Data[i + 2]);
	}

	[Fact]
	public void SearchListsPlacesByCategoryAndByName()
	{
		var b = sites.OnMap(6, "WebForm1.aspx");
		Assert.Equal(new[] { "Cafe" }, Places(b.Post(("searchby", "rdCategory"), ("ddCategory", "2"), ("cmdSearch", "Search"))));
		Assert.Equal(new[] { "Library" }, Places(b.Post(("searchby", "rdPlace"), ("txtPlace", "ibr"), ("cmdSearch", "Search"))));
		Assert.Equal(0, sites.Handles());
	}

	[Fact]
	public void ChosenPlaceShowsTheRouteDrawnOnTheMap()
	{
		Assert.EndsWith("/WebForm1.aspx", Choose("Hall", null).Address);
		var b = Choose("Hall", "1");
		Assert.EndsWith("/showpath.aspx", b.Address);
		Assert.StartsWith("Start from Gate follow  -  Garden Walk", b.Text("lblPathDescription"));
		var image = ImageResult.FromMemory(b.Bytes(Regex.Match(b.Html, "id=\"imgmap\" src=\"([^\"]*)\"").Groups[1].Value), ColorComponents.RedGreenBlue);
		Assert.Equal((400, 300), (image.Width, image.Height));
		var route = Pixel(image, 120, 200);
		// Pixel (120,200) must be strongly red because it lies on the drawn route, while (120,100)
		// must keep the colour of the corner (10,10).
		Assert.True(route.r > 200 && route.g < 60 && route.b < 60, route.ToString());
		Assert.Equal(Pixel(image, 10, 10), Pixel(image, 120, 100));

		var map = File.ReadAllBytes(Browser.Root("TourGuide/src/admin/Campusmap.gif"));
		// Gate is place 1, the chosen start itself, so no path exists and the served image must
		// decode to the same pixels as Campusmap.gif.
		b = Choose("Gate", "1");
		Assert.Equal("Path does not exist in database.", b.Text("lblPathDescription"));
		var unchanged = ImageResult.FromMemory(b.Bytes(Regex.Match(b.Html, "id=\"imgmap\" src=\"([^\"]*)\"").Groups[1].Value), ColorComponents.RedGreenBlue);
		Assert.Equal(ImageResult.FromMemory(map, ColorComponents.RedGreenBlue).Data, unchanged.Data);
	}
}
