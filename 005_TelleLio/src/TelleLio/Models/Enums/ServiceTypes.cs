/*
 * Numeric service type codes: single 1, class 2, package 3, add-on 4.
 */
using System;

namespace TelleLio.Models.Enums
{
    public class ServiceTypes
    {
        public static long Single = 1;
        public static long Class = 2;
        public static long Package = 3;
        public static long AddOn = 4;
    }
}
