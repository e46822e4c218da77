namespace BeldaZo.Extensions
{
    // The extension methods the managers import with "using BeldaZo.Extensions;".
}
