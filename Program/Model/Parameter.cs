using UnityEngine;
using Views;

namespace Model
{
    /// <summary>
    /// A block's parameter; Instruction is null for parameters outside an instruction.
    /// </summary>
    public class Parameter
    {
        public Instruction Instruction;
        public ParameterBlockView View;
        private string value;

        public Parameter(Instruction instruction, string value)
        {
            Instruction = instruction;
            this.value = value;
        }

        public string Value
        {
            get { return value; }
            set
            {
                this.value = value;
                Debug.Log("[Parameter] Value set to " + value);
            }
        }
    }
}
