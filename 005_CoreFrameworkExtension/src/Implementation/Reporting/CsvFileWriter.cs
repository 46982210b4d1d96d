/*
 * Writes CSV text: a header row, then data rows, each row a comma-separated line with strings
 * quoted, dates formatted with the injected provider's pattern, and other values written by their
 * default text. Both Stream overloads wrap the stream in a StreamWriter and pass through the
 * TextWriter overload of WriteRow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Core.Framework.Extension.Reporting;

namespace Core.Framework.Extension.Implementation.Reporting {

    internal class CsvFileWriter : ICsvFileWriter {

        private readonly IDateTimeFormatProvider _dateTimeFormatProvider;

        public CsvFileWriter( IDateTimeFormatProvider dateTimeFormatProvider ) {

            _dateTimeFormatProvider = dateTimeFormatProvider;

        }

        public void Write( Stream file, IEnumerable<string> headers, IEnumerable<IEnumerable<object>> rows ) {

            // Disposing the StreamWriter at the end also closes the caller's stream.
            using ( StreamWriter writer = new StreamWriter ( file ) ) {
                
                WriteRow( writer , headers );

                foreach ( var row in rows ) {
                    
                    WriteRow( writer, row );

                }

                writer.Flush();

            }

        }

        public void WriteRow( Stream file, IEnumerable<string> row ) {

            using ( StreamWriter writer = new StreamWriter( file ) ) {

                WriteRow( writer, row );

            }

        }

        public void WriteRow( TextWriter writer, IEnumerable<object> row ) {

            List<object> rowItems = row.ToList();

            // Commas go only between items, so an empty row writes just a line break.
            for( int i = 0; i < rowItems.Count; i++ ) {

                object item = rowItems[i];

                WriteDependsOnInputType( writer , item , _dateTimeFormatProvider );

                if( i != rowItems.Count - 1 ) {

                    writer.Write(",");

                }

            }

            writer.WriteLine();

        }

        private static void WriteDependsOnInputType( TextWriter writer , object value, IDateTimeFormatProvider dateTimeFormatProvider ) {

            string stringValue = value as string;
            if ( stringValue != null ) {

                writer.Write( CorrectSpecialSymbols( stringValue ) );

            }

            else if ( value is DateTime ) {

                DateTime dateValue = ( DateTime ) value;

                // Doubled braces escape to literal ones, so a pattern such as yyyy-MM-dd becomes
                // {0:yyyy-MM-dd}.
                string dateFormat = string.Format( "{{0:{0}}}" , dateTimeFormatProvider.Format );

                writer.Write( dateFormat, dateValue );

            } else {

                writer.Write( value );

            }

        }

        /// <summary>
        /// Wraps the value in quotes, doubles inner quotes and turns each line break into a space,
        /// so a"b plus a newline plus c becomes "a""b c".
        /// </summary>
        private static string CorrectSpecialSymbols( string input ) {

            return @"""" + input.Replace( @"""" , @"""""" ).Replace( "\r\n" , @" " ).Replace("\r", @" ").Replace( "\n", @" " ) + @"""";

        }

    }

}
