/// <summary>
/// Keeps the rate-us store address as one static string.
/// </summary>
public class links
{
    public static string rate_us_link = "https://play.google.com/store/apps/developer?id=Example+Studio";
}
