/*
 * An instruction in a program, holding the definition of its type.
 */
namespace Model
{
    public class Instruction
    {
        public InstructionTypeDefinition InstructionTypeDefinition;

        public Instruction(InstructionTypeDefinition instructionTypeDefinition)
        {
            InstructionTypeDefinition = instructionTypeDefinition;
        }
    }
}
