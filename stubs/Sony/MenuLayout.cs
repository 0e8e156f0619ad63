// Stand-in for the Sony PS4 sample's MenuLayout (a stand-in): the game only declares an unused field of this type.
public class MenuLayout
{
}
