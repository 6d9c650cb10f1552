using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Electrical.XamlDialogs
{
    public class DialogEntryPoint
    {
        /// <summary>
        /// Show a dialog about signals on an arrow requiring update.
        /// (entry point)
        /// </summary>
        /// <param name="args">
        /// List containing two integers:
        ///     num signals to update: source signals
        ///     num signals to update: destination signals
        /// One, but not both can be 0. The total count must be greater than 0.
        /// </param>
        /// <returns>
        /// T if the user chose to update the signals.
        /// Nil if the user cancels or closes the dialog, or if any errors
        /// occur with processing.
        /// </returns>
        [LispFunction("ace_xaml_sigupdsamedwg")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Design",
            "CA1011:ConsiderPassingBaseTypesAsParameters",
            Justification = "Can be refactored when supporting multiple dialogs")]
        public static ResultBuffer SigUpdSameDwg(ResultBuffer args)
        {
            // Default result, returned when an error is identified with the parameter list
            ResultBuffer res = new ResultBuffer();
            // Every early return hands back this single nil, so LISP cannot tell a bad argument
            // list from a skip.
            res.Add(new TypedValue((int)LispDataType.Nil));

            // Process the arguments
            if (args == null)
            {   // Required
                // A LISP call with no arguments arrives as null, not as an empty buffer.
                return res;
            }

            // Get the arguments
            TypedValue[] argsList = args.AsArray();
            // Exactly two values; extra or missing values give nil.
            if (argsList.Length != 2)
            {   // Number of required arguments
                return res;
            }

            // All must be integers
            for (int i = 0; i < 2; i++)
            {
                // LISP integers can arrive as either 16- or 32-bit type codes, so both are
                // accepted. Reals and strings are rejected.
                if (argsList[i].TypeCode != (int)LispDataType.Int16 &&
                    argsList[i].TypeCode != (int)LispDataType.Int32)
                {
                    return res;
                }
            }

            // Convert the arguments
            int numSrcSigs = System.Convert.ToInt32(argsList[0].Value);
            // Convert handles both the boxed short and the boxed int.
            int numDestSigs = System.Convert.ToInt32(argsList[1].Value);

            // Non-negative number of signals in total larger than 0
            if (numSrcSigs < 0 || numDestSigs < 0 || (numSrcSigs + numDestSigs) < 1)
            {
                return res;
            }

            SigUpdSameDwgDialog dialog = new SigUpdSameDwgDialog(numSrcSigs, numDestSigs);
            // Ties the dialog to the AutoCAD main window so it is modal to it.
            dialog.SetParentWindow(Application.MainWindow.Handle);
            dialog.ShowDialog();
            // DialogResult is nullable. It is false or null when the user skips or closes the
            // window, and only Update sets it to true here.
            if (dialog.DialogResult == true)
            {   // Success
                // A fresh buffer replaces the nil default rather than appending T to it.
                res = new ResultBuffer();
                res.Add(new TypedValue((int)LispDataType.T_atom));
                return res;
            }

            // User canceled or closed dialog, respond with nil
            return res;
        }

        /// <summary>
        /// Show a dialog about signals on an arrow requiring update for a drawing that cannot be updated directly.
        /// (entry point)
        /// </summary>
        /// <param name="args">
        /// List containing three integers:
        ///     num signals to update: source signals
        ///     num signals to update: destination signals
        ///     num drawings to process
        /// One, but not both can be 0. The total count must be greater than 0.
        /// The drawings to process must be greater than 0.
        /// </param>
        /// <returns>
        /// List containing an integer representing the user's response to the dialog.
        /// Nil if the user cancels or closes the dialog, or if any errors
        /// occur with processing.
        /// </returns>
        [LispFunction("ace_xaml_sigupdotherdwg")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Design",
            "CA1011:ConsiderPassingBaseTypesAsParameters",
            Justification = "Can be refactored when supporting multiple dialogs")]
        public static ResultBuffer SigUpdOtherDwg(ResultBuffer args)
        {
            // Default result, returned when an error is identified with the parameter list
            ResultBuffer res = new ResultBuffer();
            res.Add(new TypedValue((int)LispDataType.Nil));

            // Process the arguments
            if (args == null)
            {   // Required
                return res;
            }

            // Get the arguments
            TypedValue[] argsList = args.AsArray();
            // Exactly three values: source count, destination count, drawing count.
            if (argsList.Length != 3)
            {   // Number of required arguments
                return res;
            }

            // All must be integers
            for (int i = 0; i < 3; i++)
            {
                // Same integer rule as the same-drawing entry point, applied to all three values.
                if (argsList[i].TypeCode != (int)LispDataType.Int16 &&
                    argsList[i].TypeCode != (int)LispDataType.Int32)
                {
                    return res;
                }
            }

            // Convert the arguments
            int numSrcSigs = System.Convert.ToInt32(argsList[0].Value);
            int numDestSigs = System.Convert.ToInt32(argsList[1].Value);
            int numDwgs = System.Convert.ToInt32(argsList[2].Value);

            // Non-negative number of signals in total larger than 0
            if (numSrcSigs < 0 || numDestSigs < 0 || (numSrcSigs + numDestSigs) < 1)
            {
                return res;
            }

            // Non-zero number of drawings to process
            if (numDwgs < 1)
            {
                return res;
            }

            SigUpdOtherDwgDialog dialog = new SigUpdOtherDwgDialog(numSrcSigs, numDestSigs, numDwgs);
            dialog.SetParentWindow(Application.MainWindow.Handle);
            dialog.ShowDialog();
            // Both Update and Task set DialogResult to true; the choice itself comes from
            // UserChoice.
            if (dialog.DialogResult == true)
            {   // Success
                res = new ResultBuffer();
                // Returns the enum's numeric value to LISP: 1 for update, 2 for task.
                switch (dialog.UserChoice)
                {
                    case SigUpdOtherDwgDialog.DialogResponseCode.kUpdate:
                        res.Add(new TypedValue((int)LispDataType.Int32, (int)SigUpdOtherDwgDialog.DialogResponseCode.kUpdate));
                        break;
                    case SigUpdOtherDwgDialog.DialogResponseCode.kTask:
                        res.Add(new TypedValue((int)LispDataType.Int32, (int)SigUpdOtherDwgDialog.DialogResponseCode.kTask));
                        break;
                    default:
                        // Any other choice still returns nil, keeping the LISP result nil or an
                        // integer.
                        res.Add(new TypedValue((int)LispDataType.Nil));
                        break;
                }
                return res;
            }

            // User canceled or closed dialog, respond with nil
            return res;
        }
    }
}
