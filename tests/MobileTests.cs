/*
 * Drives MobileWebForm1, one page that switches forms by the mode posted in selMode: 0 searches
 * places by name, 1 lists a category and 2 finds a route. Route tests add places and paths to map
 * 6 through Sites. They compare the lblPath text character for character, double spaces included.
 */
using Xunit;

[Collection("sites")]
public class MobileTests
{
	readonly Sites sites;

	public MobileTests(Sites sites) => this.sites = sites;

	/// <summary>
	/// Each call starts a new session, picks the mode and returns the browser showing that mode's
	/// form.
	/// </summary>
	Browser Mode(string mode) =>
		new Browser(sites.Url + "MobileWebApplication1/").Get("MobileWebForm1.aspx").Post(("selMode", mode), ("cmdModeSelect", "Go"));

	/// <summary>
	/// The from and to lists take place ids, either from AddNode or the fixed ones of the fresh
	/// database, where 1 is Gate and 4 is Hall.
	/// </summary>
	string Route(int from, int to) =>
		Mode("2").Post(("slfrom", from.ToString()), ("slto", to.ToString()), ("cmdsearchpath", "Find route")).Text("lblPath");

	[Fact]
	public void EachModeShowsItsForm()
	{
		var first = new Browser(sites.Url + "MobileWebApplication1/").Get("MobileWebForm1.aspx");
		Assert.Contains("selMode", first.Html);
		Assert.DoesNotContain("txtPlace", first.Html);
		Assert.Contains("txtPlace", Mode("0").Html);
		Assert.Contains("selCategory", Mode("1").Html);
		Assert.Contains("slfrom", Mode("2").Html);
	}

	[Fact]
	public void SearchListsPlacesStartingWithTheText()
	{
		var b = Mode("0").Post(("txtPlace", "Li"), ("cmdSrchPlace", "Search"));
		Assert.Equal(" 1)Library - Books and study rooms,", b.Text("lblsrchresult"));
		Assert.Equal(0, sites.Handles());
	}

	[Fact]
	public void CategoryListsItsPlaces()
	{
		var b = Mode("1");
		Assert.Equal(new[] { "Building", "Food", "Walkway" }, b.Options("selCategory"));
		Assert.Equal(" 1)Cafe - Coffee and snacks,", b.Post(("selCategory", "2"), ("cmdCategory", "List")).Text("lblResult"));
		Assert.Equal(0, sites.Handles());
	}

	[Fact]
	public void RouteGivesDirections()
	{
		Assert.Equal("Start from Gate follow  -  Garden Walk - south walk go to  Cafe turn left -  Cafe Steps - steps up to the hall go to  Hall ", Route(1, 4));
		Assert.Equal(0, sites.Handles());
	}

	[Fact]
	public void BothWaysPathIsFollowedBackwardsAndOneWayPathIsNot()
	{
		int x = sites.AddNode(6, "Quay"), y = sites.AddNode(6, "Pier"), z = sites.AddNode(6, "Dock");
		// Jetty runs from Pier to Quay but is marked both ways, so the route from Quay to Pier may
		// use it backwards. Slip runs only from Dock to Quay, so Dock cannot be reached from Quay.
		sites.AddPath(6, "Jetty", y, x, bothways: 1);
		sites.AddPath(6, "Slip", z, x);
		Assert.Equal("Start from Quay follow  -  Jetty - d go to  Pier ", Route(x, y));
		Assert.Equal("Path does not exist in database.", Route(x, z));
	}

	[Fact]
	public void DeadEndNextToTheStartIsPassedAndPlaceWithNoPathHasNone()
	{
		int s = sites.AddNode(6, "Square"), d = sites.AddNode(6, "Nook"), a = sites.AddNode(6, "Arch"), t = sites.AddNode(6, "Fort"), lone = sites.AddNode(6, "Shed");
		// Alley leads from Square to Nook, which goes nowhere else; the expected route leaves it
		// aside and goes Square, Arch, Fort.
		sites.AddPath(6, "Alley", s, d, bothways: 1);
		sites.AddPath(6, "Arcade", s, a);
		sites.AddPath(6, "Fort Road", a, t);
		Assert.Equal("Start from Square follow  -  Arcade - d go to  Arch  -  Fort Road - d go to  Fort ", Route(s, t));
		// Shed has no path at all, so even a place that exists gets no route from it.
		Assert.Equal("Path does not exist in database.", Route(lone, 1));
	}

	[Fact]
	public void DirectionsNameTheOrientationAndAccessiblePaths()
	{
		int a = sites.AddNode(6, "Tower"), b = sites.AddNode(6, "Well"), c = sites.AddNode(6, "Mill");
		int one = sites.AddPath(6, "Ramp", a, b, accessible: 1), two = sites.AddPath(6, "Stair", b, c);
		// An orientation row is (pathone, pathtwo, text), and its text appears between the two
		// legs of the route, after the place where they meet.
		sites.Sql($"insert into szpathorientation values ({one}, {two}, 'bear left')");
		Assert.Equal("Start from Tower follow  -  Ramp - d (accessible) go to  Well bear left -  Stair - d go to  Mill ", Route(a, c));
	}

	[Fact]
	public void SamePlaceHasNoPath()
	{
		Assert.Equal("Path does not exist in database.", Route(1, 1));
	}
}
