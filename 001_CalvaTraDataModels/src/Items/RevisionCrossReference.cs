/*
 * Defines the record under table key "x": a string Id followed by twenty string fields,
 * ActivityGridA through ActivityGridT. Every field starts null through null!.
 */
using System;

namespace CalvaTra.DataModels.Items
{
    [CramTable("x")]
    public class RevisionCrossReference
    {
        [CramField(0)]
        public String Id { get; set; } = null!;

        /// <summary>
        /// Letter and index move together: A is 1 and B is 2, so a field's index is its letter's
        /// place in the alphabet.
        /// </summary>
        [CramField(1)]
        public String ActivityGridA { get; set; } = null!;

        [CramField(2)]
        public String ActivityGridB { get; set; } = null!;

        [CramField(3)]
        public String ActivityGridC { get; set; } = null!;

        [CramField(4)]
        public String ActivityGridD { get; set; } = null!;

        [CramField(5)]
        public String ActivityGridE { get; set; } = null!;

        [CramField(6)]
        public String ActivityGridF { get; set; } = null!;

        [CramField(7)]
        public String ActivityGridG { get; set; } = null!;

        [CramField(8)]
        public String ActivityGridH { get; set; } = null!;

        [CramField(9)]
        public String ActivityGridI { get; set; } = null!;

        [CramField(10)]
        public String ActivityGridJ { get; set; } = null!;

        [CramField(11)]
        public String ActivityGridK { get; set; } = null!;

        [CramField(12)]
        public String ActivityGridL { get; set; } = null!;

        [CramField(13)]
        public String ActivityGridM { get; set; } = null!;

        [CramField(14)]
        public String ActivityGridN { get; set; } = null!;

        [CramField(15)]
        public String ActivityGridO { get; set; } = null!;

        [CramField(16)]
        public String ActivityGridP { get; set; } = null!;

        [CramField(17)]
        public String ActivityGridQ { get; set; } = null!;

        [CramField(18)]
        public String ActivityGridR { get; set; } = null!;

        [CramField(19)]
        public String ActivityGridS { get; set; } = null!;

        /// <summary>
        /// T is the twentieth letter, so ActivityGridT takes index 20. A further ActivityGridU
        /// would take 21.
        /// </summary>
        [CramField(20)]
        public String ActivityGridT { get; set; } = null!;
    }
}
