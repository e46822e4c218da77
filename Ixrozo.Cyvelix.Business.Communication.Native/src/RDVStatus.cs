/// <summary>
/// Status of an appointment as the native API passes it to OWAppointmentStatus; Module1 hands its
/// integer value to IXVEFENClient.AppointmentStatus, and the application's AppointmentStatus service
/// reads it.
/// </summary>
internal enum RDVStatus
{
}
