/*
 * Definition that wraps one InstructionType, which each Instruction refers to.
 */
namespace Model
{
    public class InstructionTypeDefinition
    {
        public InstructionType InstructionType;

        public InstructionTypeDefinition(InstructionType instructionType)
        {
            InstructionType = instructionType;
        }
    }
}
