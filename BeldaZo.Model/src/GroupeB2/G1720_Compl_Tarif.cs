namespace PeltaTro.GroupeB2
{
}
