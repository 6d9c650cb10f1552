-- Templates for the custom tables that an Access file adds. {default_table} is the table's name,
-- {column_list} its text columns, {constraint_list} a default constraint for each of them, made
-- from the constraint template with {default_column} as the column's name.
--TABLE_START_ACE_COMP_TABLE
CREATE TABLE [dbo].[{default_table}] (
[RECNUM] [int] IDENTITY(1,1) NOT NULL,
{column_list}
CONSTRAINT [PK_{default_table}] PRIMARY KEY CLUSTERED ([RECNUM] ASC)
)
GO
{constraint_list}
--TABLE_END_ACE_COMP_TABLE
--TABLE_START_ACE_FOOTPRINT_COMP
CREATE TABLE [dbo].[{default_table}] (
[RECNUM] [int] IDENTITY(1,1) NOT NULL,
[PART_NUMBER] [nvarchar](255) NULL,
[MAKER] [nvarchar](255) NULL,
[SYMBOL] [nvarchar](255) NULL,
CONSTRAINT [PK_{default_table}] PRIMARY KEY CLUSTERED ([RECNUM] ASC)
)
--TABLE_END_ACE_FOOTPRINT_COMP
--TEMPLATE_START_CONSTRAINT
ALTER TABLE [dbo].[{default_table}] ADD DEFAULT ('') FOR [{default_column}]
--TEMPLATE_END_CONSTRAINT
