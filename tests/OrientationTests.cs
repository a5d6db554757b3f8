/*
 * Checks connectororientation against szpathorientation on a map of its own, so the pair rows it
 * writes touch no other test's data.
 */
using Xunit;

[Collection("sites")]
public class OrientationTests
{
	readonly Sites sites;

	public OrientationTests(Sites sites) => this.sites = sites;

	// connectororientation on a map of its own with two paths, the pair (one, two) chosen.
	(Browser, int, int) Page()
	{
		int map = sites.AddMap("Turns");
		int a = sites.AddNode(map, "East"), b = sites.AddNode(map, "West");
		int one = sites.AddPath(map, "Out", a, b), two = sites.AddPath(map, "Back", b, a);
		var page = sites.OnMap(map, "connectororientation.aspx");
		// Naming ddPathTwo in __EVENTTARGET makes the post count as that list's change, so the
		// page shows the chosen pair's orientation, which is empty until saved.
		page.Post(("ddPathOne", one.ToString()), ("ddPathTwo", two.ToString()), ("__EVENTTARGET", "ddPathTwo"));
		return (page, one, two);
	}

	[Fact]
	public void SavedOrientationIsStoredAndShownAgain()
	{
		var (b, one, two) = Page();
		Assert.Equal("", b.Value("txtOrientation"));
		b.Post(("txtOrientation", "turn back"), ("cmdSave", "Save"));
		Assert.Equal("turn back", sites.Sql($"select orientation from szpathorientation where pathone = {one} and pathtwo = {two}"));
		// Pairing path one with itself has no row, so the box goes back to empty; a saved text
		// belongs only to its ordered pair.
		b.Post(("ddPathTwo", one.ToString()), ("__EVENTTARGET", "ddPathTwo"));
		Assert.Equal("", b.Value("txtOrientation"));
		Assert.Equal("turn back", b.Post(("ddPathTwo", two.ToString()), ("__EVENTTARGET", "ddPathTwo")).Value("txtOrientation"));
	}

	[Fact]
	public void SavingAnExistingPairUpdatesItsRow()
	{
		var (b, one, two) = Page();
		b.Post(("txtOrientation", "turn back"), ("cmdSave", "Save"));
		b.Post(("txtOrientation", "u-turn"), ("cmdSave", "Save"));
		// group_concat over all rows of the pair gives a single value, so the second save updated
		// the row rather than adding a second one.
		Assert.Equal("u-turn", sites.Sql($"select group_concat(orientation) from szpathorientation where pathone = {one} and pathtwo = {two}"));
	}
}
