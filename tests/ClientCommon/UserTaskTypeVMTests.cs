/*
 * Checks that UserTaskTypeVM measures edits against the values its UserTaskType had when
 * ApplyChanges was called.
 */
using Velvotra.Common.WPF.UserTaskTypes;
using Velvotra.Messages.Entities.UserTasks;
using Xunit;

namespace Velvotra.Tests.ClientCommon
{
    /// <summary>
    /// Строка справочника типов задач: сравнение правок с исходными значениями.
    /// </summary>
    public class UserTaskTypeVMTests
    {
        [Fact]
        public void Editing_a_row_back_to_its_value_and_again_keeps_the_entity_and_its_baseline()
        {
            var type = new UserTaskType(1, "A", true);
            type.ApplyChanges();
            var vm = new UserTaskTypeVM(type);

            // The edits go B, A, C and back to A. Since A is the baseline, the view model must
            // still wrap the same entity and report no change.
            vm.Name = "B";
            vm.Name = "A";
            vm.Name = "C";
            vm.Name = "A";

            Assert.Same(type, vm.Source);
            Assert.False(vm.IsChanged);
        }
    }
}
