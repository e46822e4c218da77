/*
 * Same shape as RdvService: an id, a JaRdvStatus value and a description.
 */
namespace PeltaTro.Agenda.Web
{
public class RdvStatus
{
    public RdvStatus() {}
public int RdvStatusId {get;set;}
public JaRdvStatus Status {get;set;}
public string Description {get;set;}

}
}
