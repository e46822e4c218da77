/*
 * Plain holder pairing an integer role id with a role name, with no behaviour.
 */
namespace PeltaTro.Agenda.Web
{
public class AppRole
{
public AppRole(){}
public int RoleId {get;set;}
public string RoleName {get;set;}

}
}
