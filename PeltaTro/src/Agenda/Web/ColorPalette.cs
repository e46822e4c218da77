/*
 * Plain holder tying an id and a name to a colour stored as an int.
 */
namespace PeltaTro.Agenda.Web
{
public class ColorPalette
{
public ColorPalette() {}
public int ColorPaletteId {get;set;}
public string Name {get;set;}
public int Color {get;set;}

}
}
