/*
 * Task wizard steps in declared order, from Start to ViewReport.
 */
namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public enum TaskWizardStep
    {
        Start,
        SelectClients,
        ScheduleTask,
        Summary,
        ViewReport
    }
}
